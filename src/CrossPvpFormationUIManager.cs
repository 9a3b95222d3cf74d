using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cross-server teams window: the player's three teams, each edited in the formation window. The
/// teams are edited in the caller's own list; Sure checks them with the caller's rule, saves them
/// and hands the server's cross-server info back. pars: the teams, the player's heroes, the rule
/// and the callback.
/// </summary>
public sealed class CrossPvpFormationUIManager : UIManager
{
	private WangZheBaseWindow baseWindow;
	private List<Formation> formations;
	private List<WuJiangBase> wuJiangs;
	private Func<List<Formation>, bool> isValid;
	private Action<CrossPvpInfo> onBack;

	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		baseWindow = GetComponent<GameObjectContainer>().pars[0].AddComponent<WangZheBaseWindow>();
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		formations = (List<Formation>)pars[0];
		wuJiangs = (List<WuJiangBase>)pars[1];
		isValid = (Func<List<Formation>, bool>)pars[2];
		onBack = (Action<CrossPvpInfo>)pars[3];
		LoadValue();
		base.DoInitShow(pars, onFinished);
	}

	private void LoadValue()
	{
		// An edited or swapped team redraws the teams through this same method.
		baseWindow.BindValue(formations, wuJiangs, LoadValue);
	}

	private void OnSureBtnClick(GameObject sender)
	{
		Localization loc = Localization.instance;
		if (!isValid(formations))
		{
			ShowWarning(loc.Get("warning"), loc.Get("crosspvp_invalidFormation"), loc.Get("sure"));
			return;
		}
		WangZheChangeFormationReq req = new WangZheChangeFormationReq();
		req.formations = formations;
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<WangZheChangeFormationReq, CrossPvpInfo>("CrossPvpChangeFormation", req, (resp) => {
			ReturnBack(gameObject, 1, () => {
				onBack(resp);
			});
		}, null, true, true, true, true);
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(gameObject);
	}

	protected override void DoAfterEnable()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	protected override string groupName
	{
		get
		{
			return "CrossPvpFormation";
		}
	}
}
