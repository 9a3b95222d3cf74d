using System;
using UnityEngine;
using Xunit;

// The event panels of the rewards screen, the mini-games and the daily tasks, driven from the main screen.
public class EventsTests : PlayTest
{
	const string task = "root/ui_win_dailyTask/window/dailyTaskList/grid/ui_win_dailyTask_content/";

	[Fact]
	public void ARecruitFinishesTheDailyRecruitTaskWhoseSilverIsClaimed()
	{
		LoginToMain();
		Click("root/ui_win_main/window/bottomList/HuntSoul");
		Click("ui_win_huntsoul/window/lookfor");
		WaitFor("ui_win_huntsoul/window/par19/wuJiangName");
		Frames(60);
		Click("ui_win_huntsoul/window/background");
		Frames(30);
		Click("ui_win_huntsoul/window/CloseBtn");
		Until(() => HttpWrapper.instance.HasTask());

		Click("root/ui_win_main/window/bottomRightList/DailyTask");
		Assert.Equal("Recruit", Text(task + "title"));
		Click(task + "onDetailClick");
		Until(() => Text("topwindow/panel/silver") == "12000");

		Assert.Equal("12000", Text("topwindow/panel/silver"));
		Assert.Equal("Campaign", Text(task + "title"));
		Assert.Equal("Tries left: 0/3", Text(task + "time"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
