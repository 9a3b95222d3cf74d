/*
 * Declares the per-player row of a legion war result and a popup that lists those rows. Once the
 * popup's item prefab is cached, DoInitShow requests "LegionWarReward" with the given legion's id,
 * stores resp.items and fills the list. Only after that does it call onFinished. A click on the
 * background shadow, or a call to OnCloseBtnClick, closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarRewardItem
{
    [ProtoMember(1, IsRequired = true)]
    public bool isOurTeam;

    [ProtoMember(2, IsRequired = true)]
    public string playerId;

    [ProtoMember(3, IsRequired = true)]
    public string nickName;

    [ProtoMember(4, IsRequired = true)]
    public string headTexture;

    [ProtoMember(5, IsRequired = true)]
    public int killCount;

    [ProtoMember(6, IsRequired = true)]
    public int aliveCount;

    [ProtoMember(7, IsRequired = true)]
    public int expectedRewards;
}

public sealed class legionWarSituationUIManager : UIManager
{
    public legionwarSituationList situationList;
    List<LegionWarRewardItem> rewards;

    LegionInfo legionInfo;

    protected override string groupName
    {
        get { return "legionWarSituation"; }
    }

    /// <summary>
    /// Turns on the open and close animations and the background shadow before the list component
    /// is attached to pars[0].
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;

        situationList = pars[0].AddComponent<legionwarSituationList>();
    }

    /// <summary>
    /// Routes clicks on the shadow to the same close handler as the close button.
    /// </summary>
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    /// <summary>
    /// pars[0] must be a LegionInfo, since its id is read inside the cache callback. onFinished is
    /// called only from the success callback, so if no response arrives it is not called from here.
    /// </summary>
    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        legionInfo = pars[0] as LegionInfo;

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null,
                () =>
                {
                    // The request reuses LegionWarReq, carrying just the legion id.
                    LegionWarReq req = new LegionWarReq();
                    req.legionId = legionInfo.id;
                    SingletonBehaviour<HttpWrapper>.instance.HttpRequest<LegionWarReq, LegionWarRewardResp>("LegionWarReward",
                        req,
                        resp =>
                        {
                            rewards = resp.items;
                            LoadValue();
                            onFinished();
                        },
                        null,
                        true,
                        true,
                        true,
                        true);
                }
                , "ui_item_legionwarSituation");
    }

    /// <summary>
    /// Redraws the list from the stored rewards.
    /// </summary>
    void LoadValue()
    {
        situationList.UpdateList(rewards, 0);
        situationList.Reposition();
    }

    /// <summary>
    /// Returns to whatever ReturnBack does with the sender, passing no follow-up action.
    /// </summary>
    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }
}
