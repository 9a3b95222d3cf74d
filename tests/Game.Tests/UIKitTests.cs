/*
 * Tests driving clicks through a simulated frame loop: the engine state is reset, a UI camera and
 * objects are built, click events are queued on EngineLoop's static input queue, and frames are
 * run before the asserts check positions and recorded callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UIKitTests
{
	static void Click(GameObject go)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = go });
		// Ninety frames give movement spread over several frames time to settle before the caller
		// asserts on final positions.
		for (int i = 0; i < 90; i++) EngineLoop.RunFrame();
	}

	[Fact]
	public void ClickedListItemSpringsToThePanelCentreAndIsReportedAsAreClicksOnTheCentredOne()
	{
		EngineLoop.Reset();
		new GameObject("UICamera").AddComponent<UICamera>();
		GameObject list = new GameObject("List");
		UIPanel panel = list.AddComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = new Vector4(0f, 0f, 400f, 200f);
		list.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
		GameObject grid = new GameObject("Grid");
		grid.transform.parent = list.transform;
		grid.AddComponent<MyUIGrid>();
		var centred = new List<GameObject>();
		grid.AddComponent<MyUICenterOnChild>().onClickCenter = go => centred.Add(go);
		GameObject[] items = new GameObject[3];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new GameObject("Item" + i);
			items[i].transform.parent = grid.transform;
			items[i].AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			items[i].AddComponent<MyUICenterOnClick>();
		}
		// One frame runs before any click, so the hierarchy has been through a frame first.
		EngineLoop.RunFrame();

		Click(items[2]);
		Assert.Equal(0f, items[2].transform.position.x, 2);
		Assert.Equal(new[] { items[2] }, centred);

		// Clicking the already centred item must still be reported.
		Click(items[2]);
		Assert.Equal(new[] { items[2], items[2] }, centred);
	}

	[Fact]
	public void QueuedClickReachesTheGamesClickHandler()
	{
		EngineLoop.Reset();
		new GameObject("UICamera").AddComponent<UICamera>();
		GameObject button = new GameObject("Start");
		button.AddComponent<BoxCollider>();
		button.AddComponent<UIEvent>();
		var calls = new List<string>();
		SysDelegate.OnClick = (go, eventName) => calls.Add(eventName);

		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = button });
		EngineLoop.RunFrame();

		// The expected name is built from the button's name "Start".
		Assert.Equal(new[] { "OnStartClick" }, calls);
	}
}
