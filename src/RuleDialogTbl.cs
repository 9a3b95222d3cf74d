/*
 * Holds the RuleDialog table name and its column names; RuleDialogView reads title and content.
 */
using UnityEngine;

public sealed class RuleDialogTbl
{
	public const string table = "RuleDialog";
	public const string type= "type";
	public const string title = "title";
	public const string content = "content";
	public const string audio = "audio";
}
