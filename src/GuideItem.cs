
/// <summary>
/// 引导的一步: 在哪个窗口, 提示哪个对象, 以及这一步的对话, 音效和动作.
/// </summary>
public sealed class GuideItem
{
	/// <summary>
	/// All fields are plain public data with no initializers, so a new GuideItem starts with null
	/// strings, zero ints and false flags.
	/// </summary>
	public Guide parent;
	public int step;
	public string windowName;
	public string objName;
	public string hintCond;
	public string hint;
	public int returnStep;
	public int count;
	public bool pause;
	public int sub;
	public string dialogName;
	public bool dialoged;
	public bool skipReset;
	public string sound;
	public string doAction;
	public bool finished;
}
