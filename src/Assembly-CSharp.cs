using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;


/// <summary>
/// Every message class here is a protobuf-net contract, and each member's number is its field tag
/// on the wire. Renumbering or reusing a tag changes how the same bytes are read. IsRequired=true
/// makes the serializer write the field even when it holds its default value.
/// </summary>
[global::ProtoBuf.ProtoContract]
public sealed class HuSongItem
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public int type;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public int grade;
  [global::ProtoBuf.ProtoMember(3, IsRequired=true)]
  public int hour;

  public HuSongItem()
  {
  }

  /// <summary>
  /// Copies the three fields by value from sou into this instance, so later edits to sou do not
  /// reach it. A null sou throws a NullReferenceException at the first read.
  /// </summary>
  public void CopyFrom(HuSongItem sou)
  {
    this.type = sou.type;
    this.grade = sou.grade;
    this.hour = sou.hour;
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class StartHuSongReq
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public List<string> wuJiangs;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public int pos;
  [global::ProtoBuf.ProtoMember(3, IsRequired=true)]
  public int type;
  [global::ProtoBuf.ProtoMember(4, IsRequired=true)]
  public int grade;

  /// <summary>
  /// The list is created up front, so code can add names to wuJiangs before sending without a null
  /// check.
  /// </summary>
  public StartHuSongReq()
  {
    this.wuJiangs = new List<string>();
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class EndHuSongResp
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public bool success;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public HuBaoItem item;

  public EndHuSongResp()
  {
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class HuBaoRewardReq
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public int pos;

  public HuBaoRewardReq()
  {
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class HuBaoRewardResp
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public bool success;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public int rewardGold;
  [global::ProtoBuf.ProtoMember(3, IsRequired=true)]
  public int rewardVal;
  [global::ProtoBuf.ProtoMember(4, IsRequired=true)]
  public HuBaoItem item;
  [global::ProtoBuf.ProtoMember(5, IsRequired=true)]
  public PlayerInfo playerInfo;
  [global::ProtoBuf.ProtoMember(6, IsRequired=true)]
  public PackageItemInfo packageItem;

  public HuBaoRewardResp()
  {
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class HuBaoSearchReq
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public string playerId;

  public HuBaoSearchReq()
  {
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class HuBaoSearchResp
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public bool success;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public int searchMoney;
  [global::ProtoBuf.ProtoMember(3, IsRequired=true)]
  public int type;
  [global::ProtoBuf.ProtoMember(4, IsRequired=true)]
  public int canRobVal;
  [global::ProtoBuf.ProtoMember(5, IsRequired=true)]
  public PlayerBaseInfo oppInfo;
  [global::ProtoBuf.ProtoMember(6, IsRequired=true)]
  public PlayerInfo playerInfo;

  public HuBaoSearchResp()
  {
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class HuBaoBattleReq
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public string playerId;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public List<string> wuJiangs;

  /// <summary>
  /// The list starts empty rather than null, so callers can add entries directly.
  /// </summary>
  public HuBaoBattleReq()
  {
    this.wuJiangs = new List<string>();
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class HuBaoBattleEndReq
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public string playerId;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public bool isWin;

  public HuBaoBattleEndReq()
  {
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class RobRecordReq
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public int count;

  public RobRecordReq()
  {
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class RobRecordResp
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public List<RobRecord> robRecords;

  /// <summary>
  /// The list starts empty, so a response without records reads as zero records rather than null.
  /// </summary>
  public RobRecordResp()
  {
    this.robRecords = new List<RobRecord>();
  }
}

[global::ProtoBuf.ProtoContract]
public sealed class RobRecord
{
  [global::ProtoBuf.ProtoMember(1, IsRequired=true)]
  public string playerId;
  [global::ProtoBuf.ProtoMember(2, IsRequired=true)]
  public bool isWin;
  [global::ProtoBuf.ProtoMember(3, IsRequired=true)]
  public string time;
  [global::ProtoBuf.ProtoMember(4, IsRequired=true)]
  public string nickName;
  [global::ProtoBuf.ProtoMember(5, IsRequired=true)]
  public int level;
  [global::ProtoBuf.ProtoMember(6, IsRequired=true)]
  public int type;
  [global::ProtoBuf.ProtoMember(7, IsRequired=true)]
  public int grade;
  [global::ProtoBuf.ProtoMember(8, IsRequired=true)]
  public int val;
  [global::ProtoBuf.ProtoMember(9, IsRequired=true)]
  public int gold;
  [global::ProtoBuf.ProtoMember(10, IsRequired=true)]
  public bool revenged;

  public RobRecord()
  {
  }
}

/// <summary>
/// Holds the table name and column names for the "hubao" resource table, plus three sprite keys.
/// Rows in that table are addressed by the key that GetKey builds.
/// </summary>
public sealed class HuBaoTbl
{
  public const string HuBao_tbl = "hubao";
  public const string HuBao_id = "id";
  public const string HuBao_name = "name";
  public const string HuBao_desp = "desp";
  public const string HuBao_icon = "icon";
  public const string HuBao_rewardIcon = "rewardIcon";
  public const string Key_Silver = "ui_com_yinbi1";
  public const string Key_Exp = "ui_com_jingyanyaoshui1";
  public const string Key_Item = "ui_com_cailiao77";

  /// <summary>
  /// Joins the two numbers with an underscore, so type 1 and grade 3 give the row key "1_3".
  /// HuSongItemProp.UpdateValue uses this key to read each column.
  /// </summary>
  public static string GetKey(int type, int grade)
  {
    return string.Format("{0}_{1}", type, grade);
  }

  /// <summary>
  /// Type 0 maps to Key_Silver and type 1 to Key_Exp. Every other value, negatives included, falls
  /// through to Key_Item.
  /// </summary>
  public static string GetIcon(int type)
  {
    if (type == 0)
      return HuBaoTbl.Key_Silver;
    if (type == 1)
      return HuBaoTbl.Key_Exp;
    else
      return HuBaoTbl.Key_Item;
  }
}

/// <summary>
/// Notify_HuBaoBattle is the message id that DoEnable subscribes to and DoDisable unsubscribes
/// from. myResp is the cached response that every redraw reads from.
/// </summary>
public sealed class hubaoUIManager : UIManager
{
  public const int Notify_HuBaoBattle = 29;
  public List<HuBaoItemProp> props;
  public UILabel robPower;
  public UILabel time;
  public GameObject timeObj;
  public UISprite timeBack;
  public UILabel searchMoney;
  public UIButton searchBtn;
  public GameObject vipObj;
  private HuBaoResp myResp;
  private GameObject cfwCam;
  private Camera main3DCamera;
  private GameObject viewObj;
  private GameObject ruleObj;
  private PlayerBaseInfo oppInfo;

  protected override string groupName
  {
    get
    {
      return "hubao";
    }
  }

  /// <summary>
  /// Widgets are taken by position from the container lists, so the order of those lists in the
  /// prefab must match these indexes. pars[0] to pars[3] become the four item slots, and pars[4]
  /// and pars[5] are the timer and the vip panels.
  /// </summary>
  protected override void InitOther()
  {
    this.resetTopWindow = true;
    List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
    List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
    List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
    List<UIButton> buttons = this.GetComponent<UIButtonContainer>().buttons;
    this.props = new List<HuBaoItemProp>() { pars[0].AddComponent<HuBaoItemProp>(), pars[1].AddComponent<HuBaoItemProp>(), pars[2].AddComponent<HuBaoItemProp>(), pars[3].AddComponent<HuBaoItemProp>() };
    this.robPower = labels[0];
    this.time = labels[1];
    this.timeObj = pars[4];
    this.timeBack = sprites[0];
    this.searchMoney = labels[2];
    this.searchBtn = buttons[0];
    this.vipObj = pars[5];
  }

  /// <summary>
  /// myResp is fetched once here and read by every later redraw. LoadValue runs before onFinished,
  /// so the labels are already filled from the cached response when the caller is told the show is
  /// done. ReloadValue then asks for fresh data and redraws again.
  /// </summary>
  protected override void DoInitShow(object[] pars, System.Action onFinished)
  {
    this.myResp = SingletonBehaviour<HttpWrapper>.instance.GetHuBaoResp();
    List<string> toLoad = new List<string>() { "ui_win_receiveditemview", "ui_item_receiveditem", "ui_win_rule" };
    SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, () =>
    {
      this.vipObj.SetActive(false);
      HuoDongBottomView.Show(this.gameObject.GetComponentInChildren<UIPanel>().gameObject, EHuoDongType.HuBao);
      this.LoadValue();
      onFinished();
      RuleDialogView.ShowRuleDialogView(this.gameObject, ERuleDialogType.HuBao, null);
      this.ReloadValue();
    }, toLoad.ToArray());
  }

  public override void AfterReloadValue()
  {
    this.ReloadValue();
  }

  private void ReloadValue()
  {
    // The callback does not read its response argument. It redraws from myResp.
    SingletonBehaviour<HttpWrapper>.instance.LoadHuBao(resp => this.LoadValue(), null);
  }

  /// <summary>
  /// Destroying the camera and clearing the field lets DoEnable's null test rebuild it on the next
  /// enable. The top window's update hook is cleared so it stops calling LoadValue.
  /// </summary>
  protected override void DeActive()
  {
    UnityEngine.Object.Destroy(this.cfwCam);
    this.cfwCam = null;
    SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
  }

  protected override void DoEnable()
  {
    base.DoEnable();
    // A destroyed UnityEngine.Object compares as false, so this test is true both on first enable
    // and after DeActive has destroyed the camera.
    if (!this.cfwCam)
    {
      this.cfwCam = new GameObject("HuBaoCam");
      this.main3DCamera = this.cfwCam.AddComponent<Camera>();
      // Depth-only clearing with depth 2 draws this camera's 3D models over lower-depth cameras
      // without wiping their image.
      this.main3DCamera.clearFlags = CameraClearFlags.Depth;
      this.main3DCamera.depth = 2f;
      // Each layer number is shifted into its own bit and the bits are OR-ed together, so only
      // those three layers are rendered. For example, layer 0 gives bit value 1 and layer 9 gives
      // 512.
      this.main3DCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
      this.main3DCamera.fieldOfView = 30f;
      this.main3DCamera.nearClipPlane = 0.01f;
      this.main3DCamera.farClipPlane = 300f;
      this.main3DCamera.transform.localPosition = new Vector3(0.1f, 0.9f, 5.5f);
      this.main3DCamera.transform.localRotation = Quaternion.Euler(-2f, 180f, 0.0f);
      this.main3DCamera.orthographic = false;
    }
    SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
    // The handler stores the opponent that a battle notice sends.
    MsgCenterT<int>.instance.Subscribe(Notify_HuBaoBattle, this.SetOppInfo);
    // After this binding the top window can call LoadValue, until DeActive unbinds it.
    SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(this.LoadValue);
  }

  protected override void DoDisable()
  {
    // Pairs with the Subscribe call in DoEnable, so SetOppInfo receives battle notices only while
    // this view is enabled.
    MsgCenterT<int>.instance.Unsubscribe(Notify_HuBaoBattle, this.SetOppInfo);
  }

  protected override void DoActive()
  {
    SingletonBehaviour<BattleCamera>.instance.E();
  }

  private void SetOppInfo(object obj)
  {
    // The as cast leaves oppInfo null when the payload is not a PlayerBaseInfo, instead of
    // throwing.
    this.oppInfo = obj as PlayerBaseInfo;
  }

  private void LoadValue()
  {
    // The localized format string receives the current and the maximum power as its two arguments.
    this.robPower.text = string.Format(Localization.instance.Get("leavecountformat"), this.myResp.robPower, this.myResp.maxRobPower);
    this.searchMoney.text = this.myResp.searchMoney.ToString();
    // The button is enabled only when robPower is above zero and silver is at least searchMoney.
    // With power 2 and searchMoney 500, silver 500 enables it and silver 499 disables it.
    ButtonHelper.SetButtonEnabledOrange(this.searchBtn, this.myResp.robPower > 0 && !(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.silver < this.myResp.searchMoney), true);
    // Slot index matches item index, so myResp.items must hold at least as many entries as props,
    // which is four.
    for (int index = 0; index < this.props.Count; ++index)
    {
      HuBaoItemProp prop = this.props[index];
      prop.BindValue(this.myResp.items[index], this.OnItemClick);
    }
    // A coroutine is started on each call.
    this.StartCoroutine("ShowPowerTime");
  }

  /// <summary>
  /// Refreshes the countdown once per second while power is below maximum. The loop reads myResp on
  /// every pass, so it ends only once those fields reach the maximum. It then hides the timer and
  /// narrows the background back to 140.
  /// </summary>
  private IEnumerator ShowPowerTime()
  {
    while (this.myResp.robPower < this.myResp.maxRobPower)
    {
      this.ShowTime();
      yield return new WaitForSeconds(1f);
    }
    this.timeObj.SetActive(false);
    this.timeBack.width = 140;
  }

  private void ShowTime()
  {
    if (this.myResp.robPower >= this.myResp.maxRobPower)
      return;
    this.timeObj.SetActive(true);
    // The background is widened to 350 while the countdown is visible. ShowPowerTime restores it
    // to 140 when the countdown ends.
    this.timeBack.width = 350;
    // The value is treated as milliseconds. TimeSpan prints hours, minutes and seconds, so
    // 3,600,000 is shown as "01:00:00".
    this.time.text = TimeSpan.FromMilliseconds((double) SingletonBehaviour<HttpWrapper>.instance.NextRobPowerTime).ToString();
  }

  /// <summary>
  /// A locked item only opens the vip panel. Otherwise status chooses the action: 0 opens the
  /// detail window with LoadValue as its close callback, 1 opens the item detail window, 2 claims
  /// the reward, and any other status does nothing.
  /// </summary>
  private void OnItemClick(HuBaoItem item)
  {
    if (item.IsLocked)
    {
      this.vipObj.SetActive(true);
    }
    else
    {
      if (item.status == 0)
      {
        System.Action onClose = this.LoadValue;
        this.ShowWindow(this.gameObject, "ui_win_hubaodetail", new object[] { item, onClose }, true, null);
      }
      else if (item.status == 1)
      {
        this.ShowWindow(this.gameObject, "ui_win_hubaoitemdetail", new object[] { item }, true, null);
      }
      else
      {
        if (item.status != 2)
          return;
        // The type, the gold and the name list are captured before the asynchronous request, so
        // the callback works with the values from the moment of the click.
        int itemType = item.type;
        HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
        int beforeGold = wrapper.PlayerInfo.gold;
        List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
        SingletonBehaviour<HttpWrapper>.instance.GetHuBaoReward(item.pos, resp =>
        {
          int gold = wrapper.PlayerInfo.gold;
          // Only a rise in gold is reported, and the amount is the difference. For example, 120
          // gold before and 150 after reports 30. The last argument is the new total.
          if (gold > beforeGold)
            SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, gold - beforeGold, "HuBaoReward", wrapper.PlayerInfo.gold);
          this.LoadValue();
          SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
          ReceivedItemView.ShowReceivedItemView(this.gameObject, this.viewObj, this.getRewardItems(itemType, resp), allWuJiangNames, o => this.viewObj = o, false);
        }, null);
      }
    }
  }

  /// <summary>
  /// The default name covers type 0 and any type not listed in the switch. Type 1 and type 2
  /// replace it. For example, type 2 with rewardGold 10 and rewardVal 50 yields money_gold ×10 and
  /// then money_hb ×50.
  /// </summary>
  private List<RewardItem> getRewardItems(int itemType, HuBaoRewardResp resp)
  {
    string rewardItemName = "money_silver";
    switch (itemType)
    {
      case 1:
        rewardItemName = "item_xiaohao_jingyan_3";
        break;
      case 2:
        rewardItemName = "money_hb";
        break;
    }
    List<RewardItem> list = new List<RewardItem>()
    {
      new RewardItem() { itemName = "money_gold", count = resp.rewardGold },
      new RewardItem() { itemName = rewardItemName, count = resp.rewardVal }
    };
    return list;
  }

  private void OnVipCloseClick(GameObject sender)
  {
    this.vipObj.SetActive(false);
  }

  /// <summary>
  /// Behaves exactly like the close button.
  /// </summary>
  private void OnVipStretchClick(GameObject sender)
  {
    this.OnVipCloseClick(sender);
  }

  private void OnVipBtnClick(GameObject sender)
  {
    this.vipObj.SetActive(false);
    SingletonBehaviour<TopWindowContent>.instance.AddGold(this.gameObject);
  }

  private void OnRuleClick(GameObject sender)
  {
    // The callback stores the returned object in ruleObj, so the next call passes it back and
    // OnRuleCloseClick can hide it.
    RuleView.ShowRuleView(this.gameObject, this.ruleObj, ERuleType.HuBao, o => this.ruleObj = o);
  }

  private void OnRuleCloseClick(GameObject sender)
  {
    this.ruleObj.SetActive(false);
  }

  private void OnSearchClick(GameObject sender)
  {
    // Both checks must pass before anything is sent. The silver check comes first.
    if (!SingletonBehaviour<TopWindowContent>.instance.CheckSilver(this.myResp.searchMoney) || !CheckStatusHelper.CheckRobPower(this.myResp.robPower))
      return;
    HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
    // The spend of searchMoney silver is reported before the request is sent, whatever the
    // request's outcome.
    SingletonBehaviour<GenSDKHelper>.instance.useItem(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, string.Empty, "Silver", string.Empty, this.myResp.searchMoney);
    SingletonBehaviour<HttpWrapper>.instance.HuBaoSearch(string.Empty, resp =>
    {
      if (resp.success)
      {
        this.LoadValue();
        // The window receives the search response, the cached response, and the number 2.
        this.ShowWindow(this.gameObject, "ui_win_hubaosearch", new object[] { resp, this.myResp, 2 }, true, null);
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
      }
      else
        SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("hubaosearchfail"), 2f, 0.5f);
    }, null);
  }

  private void OnRobRecordClick(GameObject sender)
  {
    this.ShowWindow(this.gameObject, "ui_win_hubaorobrecord", null, true, null);
  }

  private void OnStoreClick(GameObject sender)
  {
    this.ShowWindowWithOthersHide(sender, "ui_win_store", new object[] { "hb" }, true, null);
  }

  private void OnCloseBtnClick(GameObject sender)
  {
    this.ReturnBack(sender, null);
  }

  /// <summary>
  /// Returns true when this object has no child named "ui_win_ruledialog", or when that child is
  /// inactive. Transform.Find matches a child by name or path, not by searching deeper descendants.
  /// </summary>
  private bool ShowHint(GameObject obj)
  {
    Transform ruleDialog = this.gameObject.transform.Find("ui_win_ruledialog");
    if (ruleDialog == null)
      return true;
    return !ruleDialog.gameObject.activeSelf;
  }
}

/// <summary>
/// currentItem survives across BindValue calls, so a choice made with the arrows is kept when the
/// same instance is bound again. items is the list the arrows step through.
/// </summary>
public sealed class HuSongItemProp : MonoBehaviour
{
  public UILabel itemName;
  public UILabel desp;
  public UILabel husongLabel;
  public UILabel hourLabel;
  public UILabel hour;
  public UISprite icon;
  public UISprite rewardIcon;
  public OnClickWrapper onClick;
  public GameObject selectedObj;
  public GameObject leftObj;
  public GameObject rightObj;
  public UI3DFX leftFx;
  public UI3DFX rightFx;
  public OnClickWrapper leftClick;
  public OnClickWrapper rightClick;
  private System.Action<HuSongItem> onHuSongClick;
  private HuSongItem currentItem;
  private List<HuSongItem> items;

  /// <summary>
  /// Widgets are assigned by their index in each container list, so the prefab order must match.
  /// Only the arrow handlers are wired here. The main click is wired in BindValue.
  /// </summary>
  private void Awake()
  {
    List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
    List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
    List<OnClickWrapper> wrappers = this.GetComponent<OnClickContainer>().onClickWrappers;
    List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
    List<UI3DFX> fxes = this.GetComponent<UI3DFxContainer>().ui3dFx;
    this.itemName = labels[0];
    this.desp = labels[1];
    this.husongLabel = labels[2];
    this.hourLabel = labels[3];
    this.hour = labels[4];
    this.icon = sprites[0];
    this.rewardIcon = sprites[1];
    this.onClick = wrappers[0];
    this.selectedObj = pars[0];
    this.leftObj = pars[1];
    this.rightObj = pars[2];
    this.leftFx = fxes[0];
    this.rightFx = fxes[1];
    this.leftClick = wrappers[1];
    this.rightClick = wrappers[2];
    this.leftClick.onClick = this.OnLeftClick;
    this.rightClick.onClick = this.OnRightClick;
  }

  public HuSongItem CurrentItem
  {
    get
    {
      return this.currentItem;
    }
  }

  private void OnClickEvent(GameObject obj)
  {
    if (this.onHuSongClick == null)
      return;
    this.onHuSongClick(this.currentItem);
  }

  /// <summary>
  /// CurrentIndex returns -1 when nothing matches. The &lt;= 0 test makes that case, like the first
  /// item, do nothing.
  /// </summary>
  private void OnLeftClick(GameObject sender)
  {
    int currentIndex = this.CurrentIndex;
    if (currentIndex <= 0)
      return;
    this.currentItem = this.items[currentIndex - 1];
    this.UpdateValue();
  }

  /// <summary>
  /// At the last index this returns. With a current index of -1 and a non-empty list, it moves to
  /// items[0].
  /// </summary>
  private void OnRightClick(GameObject sender)
  {
    int currentIndex = this.CurrentIndex;
    if (currentIndex >= this.items.Count - 1)
      return;
    this.currentItem = this.items[currentIndex + 1];
    this.UpdateValue();
  }

  private int CurrentIndex
  {
    get
    {
      // The match is by grade alone, so the list is expected to hold one type and unique grades.
      // The first item with a matching grade wins.
      return this.items.FindIndex(i => i.grade == this.currentItem.grade);
    }
  }

  private void UpdateValue()
  {
    string key = HuBaoTbl.GetKey(this.currentItem.type, this.currentItem.grade);
    this.itemName.text = ResTableFullNameWrapper.GetItem(HuBaoTbl.HuBao_tbl, key, HuBaoTbl.HuBao_name);
    this.desp.text = ResTableFullNameWrapper.GetItem(HuBaoTbl.HuBao_tbl, key, HuBaoTbl.HuBao_desp);
    this.icon.spriteName = ResTableFullNameWrapper.GetItem(HuBaoTbl.HuBao_tbl, key, HuBaoTbl.HuBao_icon);
    this.icon.MakePixelPerfect();
    this.rewardIcon.spriteName = ResTableFullNameWrapper.GetItem(HuBaoTbl.HuBao_tbl, key, HuBaoTbl.HuBao_rewardIcon);
    this.rewardIcon.MakePixelPerfect();
    this.hour.text = this.currentItem.hour.ToString();
    int currentIndex = this.CurrentIndex;
    // Arrows show only while the slot is selected. The first index hides the left arrow and the
    // last hides the right. A one-item list takes the first branch, so only the right arrow shows.
    if (this.selectedObj.activeInHierarchy)
    {
      if (currentIndex == 0)
      {
        this.leftObj.SetActive(false);
        this.rightObj.SetActive(true);
        this.leftFx.Stop();
        this.PlayRightFx();
      }
      else if (currentIndex == this.items.Count - 1)
      {
        this.leftObj.SetActive(true);
        this.rightObj.SetActive(false);
        this.PlayLeftFx();
        this.rightFx.Stop();
      }
      else
      {
        this.leftObj.SetActive(true);
        this.rightObj.SetActive(true);
        this.PlayLeftFx();
        this.PlayRightFx();
      }
    }
    else
    {
      this.leftObj.SetActive(false);
      this.rightObj.SetActive(false);
      this.leftFx.Stop();
      this.rightFx.Stop();
    }
  }

  /// <summary>
  /// The IsPlaying guard keeps repeated UpdateValue calls from restarting an effect that is already
  /// running.
  /// </summary>
  private void PlayLeftFx()
  {
    if (this.leftFx.IsPlaying)
      return;
    this.leftFx.Play((System.Action) null);
  }

  private void PlayRightFx()
  {
    if (this.rightFx.IsPlaying)
      return;
    this.rightFx.Play((System.Action) null);
  }

  /// <summary>
  /// The first bind defaults to the last entry of gradeItems, so the list must not be empty then.
  /// The slot counts as selected when the current item's type equals currentType.
  /// </summary>
  public void BindValue(List<HuSongItem> gradeItems, int currentType, System.Action<HuSongItem> clickEvent)
  {
    this.onClick.onClick = this.OnClickEvent;
    this.onHuSongClick = clickEvent;
    this.items = gradeItems;
    if (this.currentItem == null)
      this.currentItem = gradeItems[gradeItems.Count - 1];
    if (this.currentItem.type == currentType)
    {
      this.selectedObj.SetActive(true);
      // The selected colour's components are given as 90, 226 and 246 out of 255. The unselected
      // colour uses 200 for all three, which is a neutral grey.
      Color color = new Color(90f / 255f, 226f / 255f, 246f / 255f);
      this.hour.color = color;
      this.hourLabel.color = color;
      this.husongLabel.color = color;
    }
    else
    {
      this.selectedObj.SetActive(false);
      Color color = new Color(200f / 255f, 200f / 255f, 200f / 255f);
      this.hour.color = color;
      this.hourLabel.color = color;
      this.husongLabel.color = color;
    }
    this.UpdateValue();
  }
}

/// <summary>
/// Draws a bar filled to currentBlood / totalBlood. The bar's sprite depends on the side that
/// DoBindValue receives.
/// </summary>
public sealed class HudBloodTitle : HudTitleBase
{
  public UISlider blood;
  public UISprite bloodSprite;
  public string redCampBloodName;
  public string blackCampBloodName;
  private long totalBlood;
  private long currentBlood;

  private void Awake()
  {
    List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
    List<UISlider> sliders = this.GetComponent<UISliderContainer>().sliders;
    this.followTarget = false;
    this.updateFrameCount = 2;
    this.blood = sliders[0];
    this.bloodSprite = sprites[0];
    this.redCampBloodName = "ui_com_jindutiao4";
    this.blackCampBloodName = "ui_com_jindutiao18";
  }

  protected override bool isShouldHide(float time)
  {
    return time > 0.8f;
  }

  protected override void DoBindValue(object[] pars)
  {
    // Unboxing must match the exact boxed type. pars[0] and pars[2] must be boxed longs, and
    // pars[1] a boxed int that is then cast to the enum.
    this.totalBlood = (long) pars[0];
    Soldier.CampType campType = (Soldier.CampType) (int) pars[1];
    this.currentBlood = (long) pars[2];
    // The ratio is computed in float. For example, 750 out of 1000 sets the slider to 0.75.
    this.blood.value = (float) this.currentBlood / (float) this.totalBlood;
    // Red uses redCampBloodName, and every other camp uses blackCampBloodName.
    if (campType != Soldier.CampType.Red)
      this.bloodSprite.spriteName = this.blackCampBloodName;
    else
      this.bloodSprite.spriteName = this.redCampBloodName;
  }

  protected override void DoUpdateValue(object[] pars)
  {
    // pars[0] is unboxed as an int and widened, so a boxed long here would throw. Subtraction is
    // not clamped, and the value can go below zero.
    this.currentBlood -= (long) (int) pars[0];
    float num = (float) this.currentBlood / (float) this.totalBlood;
    // Only the displayed value is clamped. For example, total 1000, current 200 and damage 300
    // give -100, and the bar shows 0.
    if (num <= 0f)
      this.blood.value = 0.0f;
    else
      this.blood.value = num;
  }
}
