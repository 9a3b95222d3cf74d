/*
 * Gift-code window: it reads a code from its input field and sends it through HttpWrapper. On
 * success it refreshes the top bar, runs the update callback and shows the received items; on
 * failure it shows a localized message chosen by the returned status. Show opens the window from
 * its prefab, and LoadValue clears the input on each load.
 */
using System;
using UnityEngine;

/// <summary>
/// The giftcodeUIManager class.//GiftCode
/// </summary>
public sealed class giftcodeUIManager : JiangLiUIBase<giftcodeUIManager> {
    /// <summary>
    /// The input property.//输入框
    /// </summary>
    public UIInput input;
    /// <summary>
    /// The gift code button property.//确认兑换按钮
    /// </summary>
    public OnClickWrapper giftCodeBtn;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake ()  {
        base.Awake ();

        var inputs = GetComponent<UIInputContainer> ().inputs;
        var onClicks = GetComponent<OnClickContainer> ().onClickWrappers;

        input = inputs [0];
        
		giftCodeBtn = onClicks[0];
		
        // Clicking the first wrapped button submits the code.
        giftCodeBtn.onClick = OnGiftCodeBtnClick;
    }

    /// <summary>
    /// Show the specified parent, obj, update and cacheObj.
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="obj">Object.</param>
    /// <param name="update">Update.</param>
    /// <param name="cacheObj">Cache object.</param>
    public static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
    {
        // Loads the window prefab by name, then passes update on to the instance and hands its
        // GameObject to cacheObj so the caller can keep it.
        Show(parent, obj, "ui_win_giftcode", script =>
        {
            script.Show(update);
            cacheObj(script.gameObject);
        });
    }

    /// <summary>
    /// Loads the value.
    /// </summary>
    protected override void LoadValue ()
    {
        base.LoadValue ();
        // Clears any previously typed code each time values load.
        input.value = string.Empty;
    }

    /// <summary>
    /// 点击领取Code回调
    /// called when [gift code button click].
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnGiftCodeBtnClick(GameObject sender)
    {
        // Trimmed so that a code made only of spaces counts as empty and stray spaces are not
        // sent.
        var code = input.value.Trim ();
        if (string.IsNullOrEmpty (code))
        {
            SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get ("giftcodenull"), 2f, 0.5f);
        }
        else
        {
            var wrapper = SingletonBehaviour<HttpWrapper>.instance;
            // Gold is read before the request so the gain can be measured in the callback; for
            // example, 100 before and 150 after reports 50.
            var beforeGold = wrapper.PlayerInfo.gold;

            var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.RewardGiftCode (code, (resp) => {
                if (resp.status == 0)
                {
                    var afterGold = wrapper.PlayerInfo.gold;
                    if (afterGold > beforeGold)
                    {
                        // Reports only a gold increase, tagged with the code; for example, code
                        // ABC gives GiftCode_ABC.
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName,
                            wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName,
                            afterGold - beforeGold, string.Format("GiftCode_{0}", code), wrapper.PlayerInfo.gold);
                    }

                    SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                    onUpdate();
                    // The callback stores the view object into viewObj so that later calls pass it
                    // back in.
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, resp.items, allWuJiangNames, (o) => { viewObj = o;});
                }
                else
                {
                    // A non-zero status picks the localization key giftcode_<status>; for example,
                    // 3 gives giftcode_3.
                    SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get ("giftcode_" + resp.status), 2f, 0.5f);
                }
            }, null);
        }
    }
}
