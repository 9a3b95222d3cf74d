// Stand-in for the game's server: undoes the protocol's AES (CryptAES's own key and IV, as the client
// uses them: HttpBehaviour passes no keys of its own). Path A (server.do): the request is encrypted
// where the call's er is set (all but GuideStepFinished), the reply goes back plain. Path B (F + cmd):
// every caller sets er and dr.
using System.Collections.Generic;

public sealed partial class GameServer
{
	static readonly HashSet<string> plainRequests = new HashSet<string> { "GuideStepFinished" };

	partial void Undo(ref byte[] body, string cmd, bool pathB)
	{
		if (pathB || !plainRequests.Contains(cmd))
			body = CryptAES.AESDecrypt(body, CryptAES.Key, CryptAES.IV);
	}

	partial void Encode(ref byte[] body, bool pathB)
	{
		if (pathB)
			body = CryptAES.AESEncrypt(body);
	}
}
