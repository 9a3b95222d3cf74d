/*
 * Defines the protobuf messages for online-gift state and for a claim reply, plus a window that
 * shows up to two reward items, a countdown and a claim button. DoInitShow and AfterReloadValue
 * fetch the state through HttpWrapper.InitOnlineGift and hand it to LoadValue, which lays out the
 * rewards and either starts the ShowTime coroutine or disables the button. A claim click sends
 * GetOnlineGift, reports any gold gain to GenSDKHelper.give, replaces myResp, shows the received
 * items and rebuilds the view through UpdateValue. myResp is the state that the response callbacks
 * and the coroutine share.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ProtoBuf;

[ProtoContract]
public sealed class OnlineGiftResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool allRecieved;//是否全部领取
	/// <summary>
	/// ShowTime reads this value as milliseconds.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public long nextTime;//下次领取的倒计时
	[ProtoMember(3, IsRequired = true)]
	public List<RewardItem> rewarItemList;
    public OnlineGiftResp()
	{
		this.rewarItemList = new List<RewardItem>();
	}
    /// <summary>
    /// The reward list is copied by reference, so after this call both objects share one list.
    /// </summary>
    public void CopyFrom(OnlineGiftResp sou)
    {
        this.allRecieved = sou.allRecieved;
        this.nextTime = sou.nextTime;
        this.rewarItemList = sou.rewarItemList;
    }
}
[ProtoContract]
public sealed class GetOnlineGiftResp
{
    /*
	 * 是否成功
	 */
	[ProtoMember(1, IsRequired = true)]
	public bool success;
    
	/*
	 * 是否成功为true时，返回的数据
	 */
	[ProtoMember(2, IsRequired = true)]
	public OnlineGiftResp resp;
    
	/*
	 * 玩家金额钱币虎符等数值
	 */
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
    
	/*
	 * 道具信息列表
	 */
	[ProtoMember(4, IsRequired = true)]
	public List<PackageItemInfo> packageItems;
    
	/*
	 * 武将信息列表
	 */
	[ProtoMember(5, IsRequired = true)]
	public List<WuJiangBase> infos;
    /// <summary>
    /// Only the two lists are created here; resp and playerInfo stay null until they are set or
    /// deserialized.
    /// </summary>
    public GetOnlineGiftResp()
	{
		this.packageItems = new List<PackageItemInfo>();
		this.infos = new List<WuJiangBase>();
	}
}
public sealed class onlinegiftUIManager : UIManager 
{
    public UILabel time;
    public GameObject lingquBtn;
    public PayGiftItemRewardProp reward0;
    public PayGiftItemRewardProp reward1;
    /// <summary>
    /// Starts as an empty response so the field is never null before the first reply arrives.
    /// </summary>
    private OnlineGiftResp myResp = new OnlineGiftResp();
    private GameObject viewObj;
    /// <summary>
    /// Taken from pars[0] with as, so it is null unless an Action was passed, and UpdateValue calls
    /// it directly.
    /// </summary>
    private Action onUpdate;
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        // Each reward slot gets a fresh PayGiftItemRewardProp component added at init.
        reward0 = pars[0].AddComponent<PayGiftItemRewardProp>();
        reward1 = pars[1].AddComponent<PayGiftItemRewardProp>();
        lingquBtn = pars[2];
        time = labels[0];
    }
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars must be non-null and hold at least one element.
        onUpdate = pars[0] as Action;

        // onFinished runs only when the reply arrives, so the show completes after the data is
        // bound; it is called without a null check.
        SingletonBehaviour<HttpWrapper>.instance.InitOnlineGift((OnlineGiftResp resp)=>{
            
            myResp = resp;
            LoadValue();
            onFinished();

        }, null);
    }

    public override void AfterReloadValue()
    {
        //重新加载数据
        SingletonBehaviour<HttpWrapper>.instance.InitOnlineGift((OnlineGiftResp resp) =>
        {
            myResp = resp;
            LoadValue();
        }, null);
    }
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
    private void LoadValue()
    {
        //如果窗口退出，不刷新
        if (this == null || !this.gameObject.activeInHierarchy)
            return;
        
        //如果只有一个礼包
        if (myResp.rewarItemList.Count == 1)
        {
            //隐藏	
            reward0.gameObject.SetActive(true);
            reward1.gameObject.SetActive(false);

            reward0.transform.localPosition = Vector3.zero;
            reward0.BindValue(myResp.rewarItemList[0], 77);
        }
        //如果有两个礼包
        else if (myResp.rewarItemList.Count == 2)
        {
            //显示
            reward0.gameObject.SetActive(true);
            reward1.gameObject.SetActive(true);
            
            // The two slots sit 60 units left and right of the centre.
            reward0.transform.localPosition = new Vector3(-60,0,0);
            reward1.transform.localPosition = new Vector3(60, 0, 0);
            reward0.BindValue(myResp.rewarItemList[0], 77);
            reward1.BindValue(myResp.rewarItemList[1], 77);
        }

        if (!myResp.allRecieved)
        {
            // Started by name so that the claim callback's StopCoroutine("ShowTime") can stop it.
            StartCoroutine("ShowTime");   
        }
        else
        {
            ButtonHelper.SetButtonEnabledOrange(lingquBtn, false , false);
            time.text = Localization.instance.Get("onlinegiftallreceived");
        }
    }
    /// <summary>
    /// Nothing in this class lowers nextTime; the loop re-reads myResp each second, so the label
    /// changes only when the field, or the object it points to, is updated elsewhere.
    /// </summary>
    IEnumerator ShowTime()
    {
        while (myResp.nextTime > 0)
        {
            // Only minutes and seconds are shown: 125000 ms gives "02:05", and 3725000 ms (1 h 2
            // min 5 s) also shows "02:05".
            TimeSpan ts = TimeSpan.FromMilliseconds(myResp.nextTime);
            int minutis = ts.Minutes;
            int seconds = ts.Seconds;
            
            time.text = string.Format("{0}:{1}", CompleteZero(minutis), CompleteZero(seconds));

            ButtonHelper.SetButtonEnabledOrange(lingquBtn, false, true);
            yield return new WaitForSeconds(1);
        }

        if (myResp.nextTime <= 0)
        {
            time.text = string.Empty;
            ButtonHelper.SetButtonEnabledOrange(lingquBtn, true, false);
        }
    }
    string CompleteZero(int num)
    {
        // Pads to two digits: 7 gives "07" and 42 gives "42".
        if (num < 10)
        {
            return "0" + num;
        }
        return string.Empty + num;
    }
    void UpdateValue()
    {
        // The caller's callback runs before the view is rebuilt from the new myResp.
        onUpdate();
        LoadValue();
    }
    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(this.gameObject);
    }
    void OnLingquBtnClick(GameObject sender)
    {
        if (myResp.allRecieved)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("onlinegiftallreceived"),2,0.5f);
        }
        // While the countdown is positive, a wait message is shown instead of a claim request.
        if (myResp.nextTime >0 )
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("onlinegifttime"), 2, 0.5f);
        }
        else
        {
            HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
            // Gold is read before the request so the difference after the reply is the amount
            // gained; 500 before and 620 after reports 120, tagged "OnlineGift", together with the
            // new total.
            int beforeGold = wrapper.PlayerInfo.gold;
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            // Captured before the reply replaces myResp, so the received-items view lists the
            // rewards just claimed and not the next ones.
            List<RewardItem> rewardItems = myResp.rewarItemList;
            SingletonBehaviour<HttpWrapper>.instance.GetOnlineGift((resp) =>
            {
                int finalGold = wrapper.PlayerInfo.gold;
                if (finalGold > beforeGold)
                {
                    SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, finalGold - beforeGold, "OnlineGift", wrapper.PlayerInfo.gold);
                }

                myResp = resp;
                // The view object handed back is cached in viewObj and passed in again on the next
                // claim.
                ReceivedItemView.ShowReceivedItemView(gameObject, this.viewObj, rewardItems, allWuJiangNames, (GameObject o) => { this.viewObj = o; }, false);
                // The old countdown is stopped before UpdateValue, through LoadValue, starts a new
                // one.
                StopCoroutine("ShowTime");
                UpdateValue();

            }, null);
        }
    }

    protected override string groupName
    {
        get
        {
            return "onlinegift";
        }
    }
}
