using System.Collections.Generic;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// Posts data to url; the command name travels in the request header "cmd".
	/// </summary>
	public static WWW BuildWWW(string url, byte[] data, string command = null)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/octet-stream";
		if (command != null)
		{
			headers["cmd"] = command;
		}
		return new WWW(url, data, headers);
	}
}
