/*
 * Shows one team formation in a list item. Awake picks labels, click wrappers and child objects
 * out of container components by fixed index and adds a LegionWarTeamProp to each of five slots;
 * DoBindValue then shows either the empty placeholder or the filled team.
 */
using System.Collections.Generic;
using UnityEngine;
using WuJiangList = System.Collections.Generic.List<LegionWarTeamProp>;


internal sealed class SetTeamItem : ListItemBase<LegionWarFormation>
{
    public UILabel fight;

    public UILabel pos;

    public GameObject detailObj;

    public GameObject emptyObj;

    public WuJiangList wujiangs = new WuJiangList();

    void Awake() {
        var labels = this.GetComponent<UILabelContainer>().labels;
        var onClickWrapper = this.GetComponent<OnClickContainer>().onClickWrappers;
        var pars = this.GetComponent<GameObjectContainer>().pars;
        fight = labels[1];
        pos= labels[0];
        onBtnClick = onClickWrapper[0];
        onDetailClick = onClickWrapper[1];
        wujiangs = new WuJiangList() { pars[0].AddComponent<LegionWarTeamProp>(), pars[1].AddComponent<LegionWarTeamProp>(), pars[2].AddComponent<LegionWarTeamProp>(), pars[3].AddComponent<LegionWarTeamProp>(), pars[4].AddComponent<LegionWarTeamProp>() };
        detailObj = pars[5];
        emptyObj = pars[6];
    }

    /// <summary>
    /// pos -1 marks a placeholder such as SetTeamList creates. Otherwise each wuJiangs entry is
    /// looked up through HttpWrapper.GetWuJiang into slot i, so at most five fit, and fight shows
    /// their sum: 100, 200 and 300 give 600.
    /// </summary>
    protected override void DoBindValue(LegionWarFormation val) {
        if (val.pos == -1) {
            detailObj.SetActive(false);
            emptyObj.SetActive(true);
        } else {
            detailObj.SetActive(true);
            emptyObj.SetActive(false);
            pos.text = Localization.instance.Get("legionwar_pos_" + val.pos);
            int f = 0;
            for (int i = 0; i < val.formation.wuJiangs.Count; i++) {
                var wuJiangBase = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(val.formation.wuJiangs[i]);
                f += wuJiangBase.Fight;
                wujiangs[i].BindValue(wuJiangBase);
            }
            fight.text = f.ToString();
        }
    }
}
