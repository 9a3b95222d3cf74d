/*
 * Shows the end-of-battle screen for a HuBao battle. DoInitShow reads a BattleEndInfo and hurt
 * records from pars and reports the result through HttpWrapper.HuBaoBattleEnd. Any gold gained is
 * passed to GenSDKHelper.give, and LoadValue then fills base end values plus, on a win, the
 * rewards and wuJiang list.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class hubaobattleendUIManager : BattleEndManager
{
	public UILabel val;
	public UISprite icon;
	public UILabel gold;
	public BattleEndWuJiangList wujiangList;

    protected override void InitOther()
    {
        base.InitOther();
		// Widgets are taken by container index: labels[0] is val, labels[1] is gold, sprites[0] is
		// icon, and the wuJiang list component is added to pars[1].
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var pars = GetComponent<GameObjectContainer>().pars;
		val = labels[0];
		icon = sprites[0];
		gold = labels[1];
		wujiangList = pars[1].AddComponent<BattleEndWuJiangList>();
    }

    protected override Vector3 FromPos
    {
        get { return new Vector3(0f, 50f, 0f); }
    }

	private void LoadValue(HuBaoBattleEndResp battleResp, System.Action onFinished)
	{
        battleEndRespInfo = GetBattleEndResp(battleResp.isWin, battleResp.resp.formation.wuJiangs);
		base.LoadBattleEndValue(battleEndRespInfo, onFinished);
		// On a loss, only the base end values are loaded and the reward widgets are left
		// untouched.
		if (battleResp.isWin)
		{
			PlayYanHuaFx();
            wujiangList.UpdateList(battleEndRespInfo.wuJiangs, 0);
			wujiangList.Reposition();
			val.text = "x" + battleResp.val;
			gold.text = "x" + battleResp.gold;
			icon.spriteName = HuBaoTbl.GetIcon(battleResp.type);
			icon.MakePixelPerfect();
		}
	}

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        info = (BattleEndInfo)pars[0];
        hurtRecords = (List<HurtRecord>)pars[1];
        HuBaoBattleReq req = (HuBaoBattleReq)info.info;
        var wrapper = SingletonBehaviour<HttpWrapper>.instance;
        // Gold is read before the request so the callback can compute the gain. For example, 100
        // before and 150 after reports 50, while no change or a drop reports nothing.
        int beforeGold = wrapper.PlayerInfo.gold;
        wrapper.HuBaoBattleEnd(req.playerId, info.isWin, delegate(HuBaoBattleEndResp resp) {
            int afterGold = wrapper.PlayerInfo.gold;
            if (afterGold > beforeGold) {
                SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold - beforeGold, "HuBaoBattleEnd", wrapper.PlayerInfo.gold);
            }
            LoadValue(resp, onFinished);
        }, null);
    }
}
