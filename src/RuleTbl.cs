/*
 * Holds the Rule table name and its type, title and content column names.
 */
using UnityEngine;

public sealed class RuleTbl
{
	public const string Rule_table= "Rule";
	public const string Rule_type = "type";
	public const string Rule_title = "title";
	public const string Rule_content = "content";
}
