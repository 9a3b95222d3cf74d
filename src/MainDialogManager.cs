/*
 * Reads the "dialog" resource table once, in AfterCreate, into lists of lines grouped by the
 * table's wujiang column. Each line holds a text and a dubbing value. CheckSayWuJiang picks a
 * random name from a caller's array and tries to avoid repeating the previous pick. CheckContent
 * picks a random line for a name and falls back to the lines under the localized "default" key. It
 * tries not to repeat the previous text, and both CheckSayContent and CheckDubbing go through it.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

public sealed class MainDialogManager : SingletonScriptable<MainDialogManager>
{
	/// <summary>
	/// Set to false in AfterCreate, set to true by SayHello and read through HasSayHello.
	/// </summary>
	private bool hasSayHello;
	/// <summary>
	/// Keyed by the wujiang column. Rows that share a key are appended in table order, so one name
	/// can own several lines.
	/// </summary>
	private Dictionary<string, List<SayContent>> contents = new Dictionary<string, List<SayContent>>();
	/// <summary>
	/// Shared by CheckSayContent and CheckDubbing. Each call of either one draws again and
	/// overwrites this value.
	/// </summary>
	private SayContent lastContent;
	/// <summary>
	/// Starts empty, so the first CheckSayWuJiang call can never be rejected as a repeat unless an
	/// array entry is itself empty.
	/// </summary>
	private string lastWuJiang = string.Empty;

	protected override void OnDestroy()
	{
	}

	protected override void AfterCreate()
	{
		hasSayHello = false;
		IResTable resTable = ResTableContainer.GetResTable("dialog");
		string[] col = resTable.GetCol("id");
		string[] array = col;
		foreach (string id in array)
		{
			// The returned cells follow the order of the requested column names, so row[0] is the
			// name, row[1] the text and row[2] the dubbing.
			string[] row = resTable.GetRow(id, "wujiang", "content", "dubbing");
			List<SayContent> list;
			if (contents.ContainsKey(row[0]))
			{
				list = contents[row[0]];
			}
			else
			{
				list = new List<SayContent>();
				contents.Add(row[0], list);
			}
			SayContent sayContent = new SayContent();
			sayContent.content = row[1];
			sayContent.dubbing = row[2];
			list.Add(sayContent);
		}
	}

	public bool HasSayHello
	{
		get
		{
			return hasSayHello;
		}
	}

	public void SayHello()
	{
		hasSayHello = true;
	}

	public string CheckSayWuJiang(string[] wuJiangs)
	{
		string result = string.Empty;
		// An empty array returns an empty string and leaves lastWuJiang unchanged.
		if (wuJiangs.Length == 0)
		{
			return result;
		}
		while (true)
		{
			int index = Random.Range(0, wuJiangs.Length);
			result = wuJiangs[index];
			// Random.Range with ints excludes the upper bound, so every index is reachable. A
			// one-element array breaks on the first draw even if it repeats. For {"A","B"} after
			// "A", draws of "A" loop again until "B" comes up.
			if (!LocalUtils.Utils.IsStrEqual(result, lastWuJiang) || wuJiangs.Length <= 1)
			{
				break;
			}
		}
		lastWuJiang = result;
		return result;
	}

	private SayContent CheckContent(string wuJiangName)
	{
		SayContent result = null;
		// The localized "default" string is used as the fallback key into contents.
		string text = Localization.instance.Get("default");
		// Lines are copied into a fresh list, so contents itself is never changed here.
		List<SayContent> list = new List<SayContent>();
		if (contents.ContainsKey(wuJiangName))
		{
			list.AddRange(contents[wuJiangName]);
		}
		// The fallback applies only when the name has no lines of its own.
		if (list.Count <= 0 && contents.ContainsKey(text))
		{
			list.AddRange(contents[text]);
		}
		if (list.Count > 0)
		{
			while (true)
			{
				int index = Random.Range(0, list.Count);
				result = list[index];
				// The all-equal check stops the loop from spinning forever when no other text exists. The
				// repeat check compares text, so two rows with the same content count as a repeat.
				if (lastContent == null || !LocalUtils.Utils.IsStrEqual(result.content, lastContent.content) || list.TrueForAll(c => LocalUtils.Utils.IsStrEqual(c.content, lastContent.content)))
				{
					break;
				}
			}
		}
		// A null result is stored too, so after a miss the next call has no previous text to
		// avoid.
		lastContent = result;
		return result;
	}

	public string CheckSayContent(string wuJiangName)
	{
		SayContent sayContent = CheckContent(wuJiangName);
		if (sayContent == null)
		{
			return string.Empty;
		}
		return sayContent.content;
	}

	public string CheckDubbing(string wuJiangName)
	{
		// This makes its own random draw rather than reusing the line last returned by
		// CheckSayContent.
		SayContent sayContent = CheckContent(wuJiangName);
		if (sayContent == null)
		{
			return string.Empty;
		}
		return sayContent.dubbing;
	}
}
