using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Legion flag chooser, opened by the create window and the legion settings: pars[0] gets the
/// chosen flag's sprite name, which is the flag the legion sends.
/// </summary>
public sealed class ChooseLegionFlagUIManager : UIManager
{
	/// <summary>
	/// The legion flags of atlas_skill, one a general; the create window starts on Sun Jian's.
	/// </summary>
	private static readonly string[] flagNames = { "ui_skill_sunjian0", "ui_skill_zhangfei0", "ui_skill_sunshangxiang0", "ui_skill_liubei0", "ui_skill_guanyu0" };

	private LegionFlagList flagList;
	private Action<string> onChoose;

	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		flagList = GetComponent<GameObjectContainer>().pars[0].AddComponent<LegionFlagList>();
		flagList.OnDetailClick = OnFlagClick;
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		onChoose = (Action<string>)pars[0];
		var flags = new List<LegionFlag>();
		foreach (string flagName in flagNames)
			flags.Add(new LegionFlag { name = flagName });
		// The row prefab must be cached before the list builds its rows.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
		{
			flagList.UpdateList(flags, 0);
			flagList.Reposition();
			onFinished();
		}, "ui_item_chooseFlag");
	}

	private void OnFlagClick(LegionFlag flag)
	{
		ReturnBack(gameObject, () => onChoose(flag.name));
	}

	private void OnCloseClick(GameObject sender)
	{
		ReturnBack(gameObject);
	}

	protected override void DoAfterEnable()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
	}

	protected override string groupName
	{
		get { return "ChooseLegionFlag"; }
	}
}
