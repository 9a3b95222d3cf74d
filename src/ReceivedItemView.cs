/*
 * Shows the reward popup. The static ShowReceivedItemView overloads either reuse a passed view
 * object or load the "receiveditemview" asset group and build a new one; then they call Show and
 * store the caller's click actions. Show sets panel depths, wires the buttons and the store choice
 * through BindValue, and fills one of two ReceivedItemScrollList instances. It then starts the
 * cell effects a frame later and may open a wujiang popup. Every button hides the view before
 * running the stored close or store action, and OnDestroy releases the asset group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class ReceivedItemView : MonoBehaviour
{
    #region Field

    public UIPanel panel;
    public ReceivedItemScrollList itemList;
    public ReceivedItemScrollList fightSoulList;
    public OnClickWrapper onSureBtnClick;
    public OnClickWrapper onStoreBtnClick;
    public OnClickWrapper onCloseBtnClick;
    public OnClickWrapper onStretchClick;
    public UI3DFX leftFX;
    public UI3DFX rightFX;
    public UISprite backgound;

    #endregion

    #region Field

    private string storeType = string.Empty;
    private Action Delegate_CloseClickMethed;
    private Action Delegate_StoreClickMethed;

    #endregion

    #region Function

    private void Awake()
    {
        //获取组件
        var pars = GetComponent<GameObjectContainer>().pars;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;
        var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        var panels = GetComponent<UIPanelContainer>().panels;
        var sprites = GetComponent<UISpriteContainer>().sprites;

        // This uses the same fixed-index container mapping as the item cells. The two lists get
        // their ReceivedItemScrollList added at runtime onto pars[0] and pars[1].
        panel = panels[0];
        itemList = pars[0].AddComponent<ReceivedItemScrollList>();
        fightSoulList = pars[1].AddComponent<ReceivedItemScrollList>();
        onSureBtnClick = onClicks[0];
        onStoreBtnClick = onClicks[1];
        onCloseBtnClick = onClicks[2];
        onStretchClick = onClicks[3];
        leftFX = fxs[0];
        rightFX = fxs[1];
        backgound = sprites[0];
    }

    public void Show(List<RewardItem> items, List<string> allWuJiangNames, bool isPause = false)
    {
        // The window panel sits one below the depth offset and the active list's scroll panel sits
        // at the offset itself, so list content draws above the window.
        var parentDepth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();
        MarkChangedHelper.ResetAnchor(gameObject);

        panel.depth = parentDepth - 1;

        //设置值
        BindValue(items);

        // With five or more fightsoul_ items, the whole reward list goes to fightSoulList; with
        // fewer, it goes to itemList. Only the itemList branch plays the side effects and opens
        // the wujiang window. For example, 4 fight souls plus 3 wujiang rewards use itemList and
        // show the wujiang popup.
        if (items.FindAll(item => { return item.itemName.StartsWith("fightsoul_"); }).Count >= 5)
        {
            //如果战魂量大于等于5个的时候
            itemList.gameObject.SetActive(false);
            fightSoulList.gameObject.SetActive(true);
            fightSoulList.UpdateList(items);
            fightSoulList.grid.ScrollView.panel.depth = parentDepth;
            StartCoroutine(ShowFx(true));
        }
        else  //如果战魂量少于5个的时候
        {
            itemList.gameObject.SetActive(true);
            fightSoulList.gameObject.SetActive(false);
            itemList.UpdateList(new List<RewardItem>(items));
            itemList.grid.ScrollView.panel.depth = parentDepth;
            // The left and right effects play only for more than four items, but Hide stops them
            // in every case.
            if (items.Count > 4)
            {
                leftFX.Play(null);
                rightFX.Play(null);
            }
            // The cell effects start one frame later, through ShowFx.
            StartCoroutine(ShowFx(false));
            //如果奖品列表中有武将信息，则出现武将详细信息窗口弹框
            List<ShowWuJiangItem> wuJiangs = new List<ShowWuJiangItem>();
            // Each wujiang_ reward becomes one entry, with its count used as the star level. An
            // entry is new only if no earlier entry in this batch has the same name and
            // allWuJiangNames does not contain it. So two rewards of an unowned wujiang give isNew
            // true, then false.
            foreach (var r in items)
            {
                if (r.itemName.StartsWith("wujiang_"))
                {
                    wuJiangs.Add(new ShowWuJiangItem()
                    {
                        itemName = r.itemName,
                        star = r.count,
                        isNew = !wuJiangs.Exists((ShowWuJiangItem w) => { return w.itemName.Equals(r.itemName); }) && !allWuJiangNames.Contains(r.itemName)
                    });
                }
            }

            if (wuJiangs.Count > 0)
            {
                SingletonBehaviour<UIController>.instance.ShowWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_showwujiang", new object[] { wuJiangs });
            }
        }

    }

    public void Hide()
    {
        leftFX.Stop();
        rightFX.Stop();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Button handlers and storeType are reset on every call, so a reused view does not keep the
    /// store choice from an earlier Show.
    /// </summary>
    public void BindValue(List<RewardItem> items)
    {
        //设置事件
        onSureBtnClick.onClick = OnCloseBtnClick;
        onStoreBtnClick.onClick = OnStoreBtnClick;
        onCloseBtnClick.onClick = OnCloseBtnClick;
        onStretchClick.onClick = OnCloseBtnClick;

        //设置商店项
        storeType = string.Empty;
        // The first item whose name starts with one of the three money prefixes sets storeType and
        // ends the scan; later items are not checked.
        foreach (var item in items)
        {
            if (item.itemName.StartsWith("money_jjc"))
            {
                storeType = "jjc";
                break;
            }
            else if (item.itemName.StartsWith("money_gcbz"))
            {
                storeType = "gcbz";
                break;
            }
            else if (item.itemName.StartsWith("money_wz"))
            {
                storeType = "wz";
                break;
            }
        }
        // With a store type, the confirm and store buttons sit side by side at x 120 and -120.
        // Without one, only the confirm button shows, centred.
        if (!string.IsNullOrEmpty(storeType))
        {
            //显示2个按钮
            onStoreBtnClick.gameObject.SetActive(true);
            onSureBtnClick.transform.localPosition = new Vector3(120, -125, 0);
            onStoreBtnClick.transform.localPosition = new Vector3(-120, -125, 0);
        }
        else
        {
            //显示1个按钮
            onStoreBtnClick.gameObject.SetActive(false);
            onSureBtnClick.transform.localPosition = new Vector3(0, -125, 0);
        }
    }

    #endregion

    #region Tool method

    /// <summary>
    /// Waits one frame, then repositions and starts the cell effects on one list. isFightSoul must
    /// match the branch Show chose, or the hidden list is the one updated.
    /// </summary>
    private IEnumerator ShowFx(bool isFightSoul)
    {
        yield return null;

        if (isFightSoul)
        {
            fightSoulList.Reposition();
            fightSoulList.playFx();
        }
        else
        {
            itemList.Reposition();
            itemList.playFx();
        }
    }

    private IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(2f);
        Hide();
    }

    #endregion

    #region Event handler

    private void OnCloseBtnClick(GameObject sender)
    {
        // Sure, close and stretch clicks all land here, and Hide runs before the caller's close
        // action.
        Hide();

        if (Delegate_CloseClickMethed != null)
            Delegate_CloseClickMethed();
    }

    private void OnStoreBtnClick(GameObject sender)
    {
        // A store click hides the view, opens the store window for storeType, and then calls the
        // store action; the close action is not called on this path.
        Hide();

        if (!string.IsNullOrEmpty(storeType))
        {
            SingletonBehaviour<UIController>.instance.uiManager.ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_store", new object[] { storeType });
        }

        if (Delegate_StoreClickMethed != null)
            Delegate_StoreClickMethed();
    }

    void OnDestroy()
    {
        // Releases the "receiveditemview" asset group, which the static methods load when no view
        // object is passed in.
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("receiveditemview", false);
    }

    #endregion

    #region Static method

    /// <summary>
    /// 显示奖励面板
    /// </summary>
    /// <param name="parent">显示的特效的parent</param>
    /// <param name="viewObj">面板所在的GameObject</param>
    /// <param name="items">奖品列表</param>
    /// <param name="allWuJiangNames">已经获取的所有的武将名称</param>
    /// <param name="OnCloseClickMethed">关闭抽屉面板显示</param>
    public static void ShowReceivedItemView(GameObject parent, GameObject viewObj,
                                            List<RewardItem> items, List<string> allWuJiangNames,
                                            Action<GameObject> onFinished, Action OnCloseClickMethed, bool isPause = false)
    {
        // A passed viewObj is reused and must already carry a ReceivedItemView. Without one, the
        // assets are cached first and the view is built inside the callback.
        if (viewObj != null)
        {
            viewObj.SetActive(true);
            var view = viewObj.GetComponent<ReceivedItemView>();
            view.Show(items, allWuJiangNames, isPause);
            view.Delegate_CloseClickMethed = OnCloseClickMethed;
        }
        else
        {
            // The new object is activated before AddComponent so that Unity runs Awake during
            // AddComponent, before Show reads the mapped fields. onFinished fires only on this
            // path, and it fires before the close action is assigned.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "receiveditemview", null, delegate ()
            {
                var obj = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_receiveditemview", false) as GameObject;
                LocalUtils.Utils.MakeRelation(obj, parent, true);
                obj.SetActive(true);
                var view = obj.AddComponent<ReceivedItemView>();
                view.Show(items, allWuJiangNames, isPause);
                onFinished(obj);
                view.Delegate_CloseClickMethed = OnCloseClickMethed;
            }, "ui_win_receiveditemview", "ui_item_receiveditem");
        }
    }

    /// <summary>
    /// This overload assigns no click actions, so any actions a reused view got from an earlier
    /// call stay in place.
    /// </summary>
    public static void ShowReceivedItemView(GameObject parent, GameObject viewObj,
                                           List<RewardItem> items, List<string> allWuJiangNames,
                                           Action<GameObject> onFinished, bool isPause = false)
    {
        if (viewObj != null)
        {
            viewObj.SetActive(true);
            var view = viewObj.GetComponent<ReceivedItemView>();
            view.Show(items, allWuJiangNames, isPause);
        }
        else
        {
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "receiveditemview", null, delegate()
            {
                var obj = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_receiveditemview", false) as GameObject;
                LocalUtils.Utils.MakeRelation(obj, parent, true);
                obj.SetActive(true);
                var view = obj.AddComponent<ReceivedItemView>();
                view.Show(items, allWuJiangNames, isPause);
                onFinished(obj);
            }, "ui_win_receiveditemview", "ui_item_receiveditem");
        }
    }

    /// <summary>
    /// Works like the first overload but also assigns the store action, which OnStoreBtnClick calls
    /// after hiding.
    /// </summary>
    public static void ShowRecivedItemViewAndSetBtnEvent(GameObject parent, GameObject viewObj,
                                           List<RewardItem> items, List<string> allWuJiangNames,
                                           Action<GameObject> onFinished, Action OnCloseClickMethed, Action OnStoreClickMethed,
                                           bool isPause = false)
    {
        if (viewObj != null)
        {
            viewObj.SetActive(true);
            var view = viewObj.GetComponent<ReceivedItemView>();
            view.Show(items, allWuJiangNames, isPause);
            view.Delegate_CloseClickMethed = OnCloseClickMethed;
            view.Delegate_StoreClickMethed = OnStoreClickMethed;
        }
        else
        {
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "receiveditemview", null, delegate ()
            {
                var obj = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_receiveditemview", false) as GameObject;
                LocalUtils.Utils.MakeRelation(obj, parent, true);
                obj.SetActive(true);
                var view = obj.AddComponent<ReceivedItemView>();
                view.Show(items, allWuJiangNames, isPause);
                onFinished(obj);
                view.Delegate_CloseClickMethed = OnCloseClickMethed;
                view.Delegate_StoreClickMethed = OnStoreClickMethed;
            }, "ui_win_receiveditemview", "ui_item_receiveditem");
        }
    }

    #endregion
}
