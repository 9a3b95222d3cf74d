/*
 * Shadowed popup that hosts the daily spend-gold content inside its window object. The content
 * object created on first show is stored and handed back to spendgoldUIManager.Show on later
 * shows. Its panels are restacked above the current UI depth.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class dailyconsumejlUIManager : UIManager {
	private GameObject dailyConsumeGiftObj;
	private GameObject window;

	protected override void InitOther() {
		var pars = GetComponent<GameObjectContainer>().pars;
		window = pars[0];

		ShowShadow = true;
		ShowWindowAni = true;
		BackWindowAni = true;
	}

	protected override void DoInitShow(object[] pars, System.Action onFinished) {
		var callback = pars[0] as System.Action;
		var depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();
		spendgoldUIManager.Show(window, dailyConsumeGiftObj, callback, delegate(GameObject obj) {
			dailyConsumeGiftObj = obj;
			var panels = dailyConsumeGiftObj.GetComponent<UIPanelContainer>().panels;
			// Panel depths follow the offset in list order. With an offset of 100 and three
			// panels, they get 100, 101 and 102.
			for (int i = 0; i < panels.Count; i++) {
				var panel = panels[i];
				panel.depth = depth + i;
			}
			// onFinished waits until the content object exists and its depths are set.
			onFinished();
		});
	}

	protected override void DoAfterEnable() {
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	void OnCloseBtnClick(GameObject sender) {
		ReturnBack(sender);
	}
}
