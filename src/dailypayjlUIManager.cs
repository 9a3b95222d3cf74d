/*
 * Shadowed popup that hosts the daily top-up panel from dailypayUIManager inside its window
 * object. It keeps the created panel object to hand back on later shows. It sets the panel's
 * depths above the current UI before signalling that it is ready.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class dailypayjlUIManager : UIManager {
	private GameObject dailyPayGiftObj;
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
		dailypayUIManager.Show(window, dailyPayGiftObj, callback, delegate(GameObject obj) {
			dailyPayGiftObj = obj;
			var panels = dailyPayGiftObj.GetComponent<UIPanelContainer>().panels;
			// Each panel gets the offset plus its list index. For example, an offset of 50 gives
			// 50 and 51 for two panels.
			for (int i = 0; i < panels.Count; i++) {
				var panel = panels[i];
				panel.depth = depth + i;
			}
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
