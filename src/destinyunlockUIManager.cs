/*
 * Popup that shows newly unlocked destinies one at a time. Each step binds the next destiny to the
 * item view and plays a scale-in animation. Closing or clicking the background advances to the
 * next one, and the window closes only after the last has been shown. index is a field and is not
 * reset in DoInitShow.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;
using LocalUtils.Animations;

public sealed class destinyunlockUIManager : UIManager {
	public DestinyItem item;
	private List<Destiny> destinies;

	private int index;

	protected override void InitOther() {
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;

		var pars = GetComponent<GameObjectContainer>().pars;
		item = pars[0].AddComponent<DestinyItem>();
	}

	protected override void DoInitShow(object[] objs, System.Action onFinished) {
		destinies = objs[0] as List<Destiny>;

		LoadValue();
		onFinished();
	}

	private void LoadValue() {
		// Does nothing once index reaches the list count, so an empty list shows nothing.
		if (destinies.Count > index) {
			StartCoroutine(ShowUnlockItem(destinies[index]));
			index++;
		}
	}

	System.Collections.IEnumerator ShowUnlockItem(Destiny destiny) {
        item.BindValue(destiny, true);

        // Real time is used for the animation, so the scale-in ignores Time.timeScale. It goes
        // from 0.1 to 1 over 0.5 seconds with an ease-out-back curve.
        var curTime = Time.realtimeSinceStartup;
        float time = 0.5f;
        while(Time.realtimeSinceStartup - curTime < time) {
            transform.localScale = Vector3.one * MyTween.EaseOutBack(0.1f, 1f, (Time.realtimeSinceStartup - curTime) / time);
            yield return null;
        }
        // Scale is forced to exactly 1 because the last frame inside the loop may stop short of
        // the end value.
        transform.localScale = Vector3.one;
        yield return null; 
    }

	void OncloseClick(GameObject sender) {
        // Each close advances to the next destiny until all have been shown; only then does the
        // window close.
        if (destinies.Count > index) {
            LoadValue();
        } else {
            ReturnBack(sender);
        }
	}

	protected override void DoAfterEnable() {
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OncloseClick);
	}
}
