/// <summary>
/// Builds explore text from the "exploreevent" table by joining an id's event cell with its
/// "result"+index cell, so index 2 reads "result2". A non-empty comboWuJiang makes the result cell
/// a format string whose {0} gets a red-tagged drop title plus localized text.
/// </summary>
public sealed class ExploreEventTbl
{
	public const string tblName = "exploreevent";

	public const string id = "id";

	public const string eventName = "event";

	public const string result = "result";

	public static string getEventAndResult(int id, int index, string comboWuJiang)
	{
		string eventText = ResTableFullNameWrapper.GetItem("exploreevent", id.ToString(), "event");
		string resultText = ResTableFullNameWrapper.GetItem("exploreevent", id.ToString(), "result" + index);
		if (!string.IsNullOrEmpty(comboWuJiang))
		{
			return eventText + string.Format(resultText, "[ff0000]" + DropHelper.DropTitle(comboWuJiang) + "[-]" + Localization.instance.Get("explorejiangjun"));
		}
		return eventText + resultText;
	}
}
