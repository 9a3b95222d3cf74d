/// <summary>
/// Holds one dialog entry: the id, dialog type and content are fixed when it is built, while the
/// talker name can be replaced later through the Talker setter.
/// </summary>
public sealed class TalkItem
{
	public TalkItem(int id, DialogType type, string talker, string content)
	{
		this.id = id;
		this.type = type;
		this.talker = talker;
		this.content = content;
	}

	public int ID
	{
		get
		{
			return this.id;
		}
	}

	public DialogType DType
	{
		get
		{
			return this.type;
		}
	}

	public string Talker
	{
		get
		{
			return this.talker;
		}
		set
		{
			this.talker = value;
		}
	}

	public string Content
	{
		get
		{
			return this.content;
		}
	}

	private DialogType type;

	private string talker;

	private string content;

	private int id;
}
