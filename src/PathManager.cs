/*
 * Holds the folders used for downloaded content. AfterCreate roots them under
 * Application.persistentDataPath and creates the Download and DownloadBack folders. SubDir gives
 * the subfolder name for each ResourceType.
 */
using System.IO;
using UnityEngine;

public sealed class PathManager : SingletonScriptable<PathManager>
{
	public string root;

	public string DownloadPath;

	public string DownloadBackPath;

	public string codeFile = "code.bytes";

	/// <summary>
	/// Local resources are read through Resources, so their paths are relative to its folder.
	/// </summary>
	public string LocalResourcePath = string.Empty;

	protected override void AfterCreate()
	{
		this.root = Application.persistentDataPath;
		this.DownloadPath = this.root + "/Download";
		this.DownloadBackPath = this.root + "/DownloadBack";
		// CreateDirectory leaves an existing folder as it is, so repeated starts need no check.
		Directory.CreateDirectory(this.DownloadPath);
		Directory.CreateDirectory(this.DownloadBackPath);
	}

	protected override void OnDestroy()
	{
	}

	/// <summary>
	/// Each name ends in a slash so a file name can follow directly, e.g.
	/// SubDir(ResourceType.Resource_Code) + codeFile gives "code/code.bytes". Unlisted types get
	/// the empty string.
	/// </summary>
	public string SubDir(ResourceType type)
	{
		switch (type)
		{
			case ResourceType.Resource_Bundle:
				return "bundle/";
			case ResourceType.Resource_Language:
				return "language/";
			case ResourceType.Resource_ResTable:
				return "tables/";
			case ResourceType.Resource_Code:
				return "code/";
			case ResourceType.Resource_Config:
				return "config/";
			case ResourceType.Resource_Lightmap:
				return "lightmap/";
			default:
				return string.Empty;
		}
	}
}
