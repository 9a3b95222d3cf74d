/*
 * Window for picking a chat head. On show, it asks the server for the available head ids and
 * rebuilds the grid with one clickable head per id. It signals readiness only after the assets are
 * cached and the grid is laid out. Clicking a head sends the choice together with the stored time
 * and chat type. Once the window has closed, it runs whichever update callback the caller passed
 * in.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;


public sealed class chooseheadUIManager : UIManager {
    public UIGrid headsGrid;
    private System.Action updatePlayer;
    private int chatType;

    private System.Action<ChatInfo> updateChat;

    /// <summary>
    /// Default value sent with ChooseHeadReq when the window is opened without the three-argument
    /// form.
    /// </summary>
    private string time = "-1";

    protected override void InitOther() {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        var grids = GetComponent<UIGridContainer>().grids;
        headsGrid = grids[0];
    }

    protected override void DoInitShow(object[] objs, System.Action onFinished) {
        // There are two calling forms. One argument is a plain refresh action. Three arguments are
        // a chat update callback, a time string and a chat type. Any other length leaves the
        // fields as they are.
        if (objs.Length == 1) {
            updatePlayer = (System.Action)objs[0];
        } else if (objs.Length == 3) {
            updateChat = (System.Action<ChatInfo>)objs[0];
            time = (string)objs[1];
            chatType = (int)objs[2];
        }

        var req = new ServerAccept();
        SingletonBehaviour<HttpWrapper>.instance.getChatHeads(req, delegate(ChatHeadsInfo pb) {
            // Walks from the last child down, so that if freeing detaches a child, the lower
            // indices still point at children not yet visited.
            for (int i = headsGrid.transform.childCount - 1; i >= 0; i--) {
                headsGrid.transform.GetChild(i).gameObject.Free();
            }

            var assets = new List<string>();
            AddAsset(assets, "ui_win_chat_head");

            // Head objects are created only inside this callback, after the "ui_win_chat_head"
            // asset for the "ChooseHead" group is cached.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate {
                foreach (var wujiangId in pb.wujiangIds) {
                    var obj = (SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_chat_head", false) as GameObject);
                    NGUITools.SetActive(obj, true);
                    obj.MakeRelation(headsGrid.gameObject);
                    NGUITools.SetLayer(obj.gameObject, headsGrid.gameObject.layer);
                    // Reuses an existing ChatHeadProp on the pooled object if present, otherwise
                    // adds one.
                    var prop = obj.GetComponent<ChatHeadProp>() ?? obj.AddComponent<ChatHeadProp>();
                    AtlasHelper.BindDropSprite(prop.head, wujiangId, false);
                    prop.wujiangId = wujiangId;
                    prop.BindItemClick(chooseHead);
                }
                headsGrid.Reposition();
                // onFinished is called here, after the server reply and asset caching, so the
                // window is shown only once the grid is populated.
                onFinished();
            }, assets.ToArray());
        }, null);
    }

    protected override void DoShowUI() {
        base.DoShowUI();
        headsGrid.Reposition();
    }

    void OnCloseClick(GameObject sender) {
		ReturnBack(sender);
    }

    public void chooseHead(string wujiangId) {
        var req = new ChooseHeadReq {
            wuJiangId = wujiangId,
            time = time,
            chatType = chatType
        };

        SingletonBehaviour<HttpWrapper>.instance.chooseChatHead(req, delegate(ChatInfo x) {
            // The callbacks run after the window has returned, and each runs only if it is
            // non-null.
            ReturnBack(gameObject, delegate {
                if (updatePlayer != null) {
                    updatePlayer();
                }
                if (updateChat != null) {
                    updateChat(x);
                }
            });
        }, null);
    }

    protected override void DoAfterEnable() {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
    }

    protected override string groupName {
        get { return "ChooseHead"; }
    }
}
