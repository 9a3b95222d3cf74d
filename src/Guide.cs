using System.Collections.Generic;

/// <summary>
/// 一个新手引导: 编号, 步骤 (按 step 排序) 与进度. 由 guide 表和 guide_编号 表建立.
/// </summary>
public sealed class Guide
{
	public int index;
	public List<GuideItem> steps = new List<GuideItem>();
	public bool isFinished;
	public bool isUnlocked;
	public int unlockLevel;
	public int unlockLevelId;
	// When set, a guide with some finished steps counts as finished as a whole.
	public bool skipUnFinished;
	// A local-only guide: never reported to the server.
	public bool skilServer;
}
