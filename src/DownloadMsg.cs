/*
 * Protocol Buffer messages for update checks: version requests, responses that give an update
 * size, version and url, and a resource list of url and file name pairs. Field numbers are wire
 * tags, so renumbering breaks compatibility with the peer, and every field is marked required.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class CheckDownloadReq
{
	/// <summary>
	/// Carries two version triples, the plain one and the back-prefixed one, each given as major,
	/// sub and macro.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public int majorVersion;

	[ProtoMember(2, IsRequired = true)]
	public int subVersion;

	[ProtoMember(3, IsRequired = true)]
	public int macroVersion;

	[ProtoMember(4, IsRequired = true)]
	public int backMajorVersion;

	[ProtoMember(5, IsRequired = true)]
	public int backSubVersion;

	[ProtoMember(6, IsRequired = true)]
	public int backMacroVersion;
}
[ProtoContract]
public sealed class CheckDownloadResp
{
	[ProtoMember(1, IsRequired = true)]
	public int updateType;

	[ProtoMember(2, IsRequired = true)]
	public int size;

	/// <summary>
	/// The first version field is named mainVersion here, where the requests use majorVersion; its
	/// tag is still 3.
	/// </summary>
	[ProtoMember(3, IsRequired = true)]
	public int mainVersion;

	[ProtoMember(4, IsRequired = true)]
	public int subVersion;

	[ProtoMember(5, IsRequired = true)]
	public int macroVersion;

	[ProtoMember(6, IsRequired = true)]
	public string url;
}
[ProtoContract]
public sealed class CheckDownloadBackReq
{
	[ProtoMember(1, IsRequired = true)]
	public int majorVersion;

	[ProtoMember(2, IsRequired = true)]
	public int subVersion;

	[ProtoMember(3, IsRequired = true)]
	public int macroVersion;
}
[ProtoContract]
public sealed class CheckDownloadBackResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool update;

	[ProtoMember(2, IsRequired = true)]
	public int size;

	[ProtoMember(3, IsRequired = true)]
	public int majorVersion;

	[ProtoMember(4, IsRequired = true)]
	public int subVersion;

	[ProtoMember(5, IsRequired = true)]
	public int macroVersion;

	[ProtoMember(6, IsRequired = true)]
	public string url;
}
[ProtoContract]
public sealed class DownloadFileItem
{
	[ProtoMember(1, IsRequired = true)]
	public string url;

	[ProtoMember(2, IsRequired = true)]
	public string fileName;
}
[ProtoContract]
public sealed class CheckResourceResp
{
	[ProtoMember(1, IsRequired = true)]
	public int majorVersion;

	[ProtoMember(2, IsRequired = true)]
	public int subVersion;

	[ProtoMember(3, IsRequired = true)]
	public int macroVersion;

	[ProtoMember(4, IsRequired = true)]
	public int size;

	[ProtoMember(5, IsRequired = true)]
	public int fileSize;

	[ProtoMember(6, IsRequired = true)]
	public int count;

	/// <summary>
	/// Each entry pairs a url with a file name.
	/// </summary>
	[ProtoMember(7, IsRequired = true)]
	public List<DownloadFileItem> files;

	/// <summary>
	/// Starting with an empty list means a message with no files deserializes to an empty list
	/// rather than null.
	/// </summary>
	public CheckResourceResp()
	{
		this.files = new List<DownloadFileItem>();
	}
}
