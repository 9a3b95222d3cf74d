// Stand-in for the game's server: the update check, offering a resource package when one is set.
using System;
using System.IO;
using System.Linq;
using System.Net;

public sealed partial class GameServer
{
	// The resource package: a zip whose name ends in its version (res-1.0.1.zip), from the GAMESERVER_PACKAGE
	// setting or a test's own call; by default none. A newer main version is offered as a store update.
	public string Package = Environment.GetEnvironmentVariable("GAMESERVER_PACKAGE");

	string PackageUrl { get { return BaseUrl + "update/" + Path.GetFileName(Package); } }

	[Cmd("update/checkDownload")]
	CheckDownloadResp CheckDownload(CheckDownloadReq req)
	{
		var resp = Fill(new CheckDownloadResp { updateType = 0, mainVersion = req.majorVersion, subVersion = req.subVersion, macroVersion = req.macroVersion });
		if (string.IsNullOrEmpty(Package))
			return resp;
		int[] version = Path.GetFileNameWithoutExtension(Package).Split('-').Last().Split('.').Select(int.Parse).ToArray();
		int[] client = { req.majorVersion, req.subVersion, req.macroVersion };
		int newer = version.Zip(client, (a, b) => a.CompareTo(b)).FirstOrDefault(c => c != 0);
		if (newer <= 0)
			return resp;
		resp.updateType = version[0] > client[0] ? 1 : 2;
		resp.mainVersion = version[0];
		resp.subVersion = version[1];
		resp.macroVersion = version[2];
		resp.url = PackageUrl;
		resp.size = (int)new FileInfo(Package).Length;
		return resp;
	}

	// The package's bytes, for the client's download (a GET without a command).
	bool ServePackage(HttpListenerContext ctx)
	{
		if (string.IsNullOrEmpty(Package) || ctx.Request.Url.ToString() != PackageUrl)
			return false;
		byte[] bytes = File.ReadAllBytes(Package);
		ctx.Response.ContentType = "application/zip";
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		return true;
	}
}
