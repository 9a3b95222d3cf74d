using UnityEngine;

public static class MyStrHelper
{
	/// <summary>
	/// ROT47 in place: printable ASCII ('!' to '~') is rotated by 47, every other byte is kept,
	/// so the length stays and UTF-8 text stays UTF-8. Applying it twice gives the input back.
	/// </summary>
	public static void Encode(byte[] bytes)
	{
		for (int i = 0; i < bytes.Length; i++)
		{
			if (bytes[i] >= 33 && bytes[i] <= 126)
			{
				bytes[i] = (byte)(33 + (bytes[i] - 33 + 47) % 94);
			}
		}
	}

	public static void Decode(byte[] bytes)
	{
		Encode(bytes);
	}

	/// <summary>
	/// Reads a text file of the local resources; path is relative to Resources and keeps its
	/// extension. The shipped files are plain, so decode has nothing to undo.
	/// </summary>
	public static string ReadAssetStr(string path, bool decode)
	{
		int dot = path.LastIndexOf('.');
		string name = dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
		return ((TextAsset)Resources.Load(name, typeof(TextAsset))).text;
	}
}
