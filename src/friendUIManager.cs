/*
 * Runs a three-page friends window: page 1 lists current friends, page 2 lists players who can be
 * sent a friend request, and page 3 lists incoming requests. Each page's list field stays null
 * until that page is first shown; OnPageChanged then fetches it from the server and keeps it for
 * later visits. Every per-row or bulk action sends an HTTP request, and only its success callback
 * edits the local list, redraws the widget and calls the matching check method to recompute button
 * states and hint badges. Fetched player profiles go into one dictionary that both the detail and
 * battle flows read. InitOther must run first, because it looks up every widget by index and wires
 * all callbacks.
 */
using Pathfinding.Serialization.JsonFx;
using ProtoBuf;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Protobuf message with one required field; its tag number must not change, or peers on the other
/// end will misread it.
/// </summary>
[ProtoContract]
public sealed class InviteFriendReq
{
    [ProtoMember(1, IsRequired = true)]
    public int count;
}

/// <summary>
/// Protobuf response with four required fields under tags 1 to 4; IsRequired makes protobuf-net
/// write each one even when it holds its default value.
/// </summary>
[ProtoContract]
public sealed class InviteFriendResp
{
    [ProtoMember(1, IsRequired = true)]
    public int status;
    [ProtoMember(2, IsRequired = true)]
    public int power;
    [ProtoMember(3, IsRequired = true)]
    public bool canInviteFriend;
    [ProtoMember(4, IsRequired = true)]
    public PlayerInfo playerInfo;
}
/// <summary>
/// List fields use null to mean "not loaded yet" and an empty list to mean "loaded, nothing there";
/// OnPageChanged and hasApplies both depend on that difference.
/// </summary>
public sealed class friendUIManager : UIManager
{
    /// <summary>
    /// Null until CheckFriends answers; most friend-page handlers read friends.Count without a null
    /// check.
    /// </summary>
    private List<FriendRecord> friends;
    /// <summary>
    /// Suggested players for page 2, replaced whole by RefreshFriend, a successful search or a bulk
    /// apply.
    /// </summary>
    private List<PlayerRecord> addFriends;
    /// <summary>
    /// Pending requests for page 3, null until CheckApplies answers.
    /// </summary>
    private List<PlayerRecord> applyFriends;
    /// <summary>
    /// Server flag from CheckFriends; hasApplies reads it only while applyFriends is still null.
    /// </summary>
    private bool hasApply;
    private UIPageTable pageTable;
    private UIInput input;
    private UILabel deleteText;
    private UILabel friendCount;
    private UILabel idText;
    /// <summary>
    /// Profile cache keyed by playerId, filled by FriendDetail responses; the shown code only adds
    /// or overwrites entries.
    /// </summary>
    private Dictionary<string, PlayerBaseInfo> players = new Dictionary<string, PlayerBaseInfo>();
    /// <summary>
    /// Own profile from the CheckFriends response; it is handed to the battle window as the first
    /// participant.
    /// </summary>
    private PlayerBaseInfo myInfo;
    private GameObject friendObjs;
    private GameObject addFriendObjs;
    private GameObject applyFriendObjs;
    private GameObject friendHint;
    private GameObject applyHint;
    /// <summary>
    /// Friend limit from the server, used only in the "count/max" label.
    /// </summary>
    private int maxCount;
    private GameObject deleteBtn;
    private GameObject cancelBtn;
    private GameObject rewardOnceBtn;
    private GameObject gainOnceBtn;
    private GameObject agreeOnceBtn;
    private GameObject refuseOnceBtn;
    private GameObject applyOnceBtn;
    private UISprite deleteSprite;
    private UISprite rewardOnceSprite;
    private UISprite gainOnceSprite;
    private UISprite agreeOnceSprite;
    private UISprite refuseOnceSprite;
    private UISprite applyOnceSprite;
    private FriendList friendList;
    private AddFriendList addFriendList;
    private ApplyFriendList applyFriendList;
    /// <summary>
    /// Last opponent chosen in OnBattle.
    /// </summary>
    private PlayerBaseInfo oppInfo;

    /// <summary>
    /// Every widget is taken by fixed index from the container components, so reordering a
    /// container in the prefab silently rebinds these fields.
    /// </summary>
    protected override void InitOther()
    {
        ShowShadow = true;
        List<GameObject> parList = GetComponent<GameObjectContainer>().pars;
        friendObjs = parList[0];
        addFriendObjs = parList[1];
        applyFriendObjs = parList[2];
        friendHint = parList[3];
        applyHint = parList[4];
        deleteBtn = parList[5];
        cancelBtn = parList[6];
        rewardOnceBtn = parList[7];
        gainOnceBtn = parList[8];
        agreeOnceBtn = parList[9];
        refuseOnceBtn = parList[10];
        applyOnceBtn = parList[11];
        pageTable = GetComponent<UIPageTableContainer>().pageTables[0];
        input = GetComponent<UIInputContainer>().inputs[0];
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        deleteText = labels[0];
        friendCount = labels[1];
        idText = labels[2];
        // Page switches go through OnPageChanged, which is where each page's lazy load starts.
        pageTable.doOnShow = OnPageChanged;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        deleteSprite = sprites[0];
        rewardOnceSprite = sprites[2];
        gainOnceSprite = sprites[3];
        agreeOnceSprite = sprites[4];
        refuseOnceSprite = sprites[5];
        applyOnceSprite = sprites[6];
        // The list components are added at runtime, and the overload of FriendDetail is picked by
        // each delegate's parameter type (PlayerRecord or FriendRecord).
        addFriendList = addFriendObjs.AddComponent<AddFriendList>();
        addFriendList.OnDetailClick = FriendDetail;
        addFriendList.onIconEvent = FriendDetail;
        addFriendList.OnBtnClick = ApplyFriend;

        applyFriendList = applyFriendObjs.AddComponent<ApplyFriendList>();
        applyFriendList.OnDetailClick = FriendDetail;
        applyFriendList.onIconEvent = FriendDetail;
        applyFriendList.OnBtnClick = AgreeFriend;
        applyFriendList.onRefuseEvent = RefuseFriend;

        friendList = friendObjs.AddComponent<FriendList>();
        friendList.OnDetailClick = FriendDetail;
        friendList.onIconEvent = FriendDetail;
        friendList.OnBtnClick = OnReward;
        friendList.onGainEvent = OnGain;
        friendList.onChatEvent = OnChat;
        friendList.onBattleEvent = OnBattle;
        friendList.onSelectEvent = OnSelect;
    }

    private bool hasFriends()
    {
        return friends != null && friends.Count > 0;
    }

    /// <summary>
    /// Before page 3 loads, the answer comes from the server flag; afterwards it comes from the
    /// real list. For example, hasApply true with applyFriends null gives true, and a loaded empty
    /// list gives false no matter what the flag says.
    /// </summary>
    private bool hasApplies()
    {
        return (applyFriends == null && hasApply) || (applyFriends != null && applyFriends.Count > 0);
    }

    /// <summary>
    /// Returns true at the first friend that can still be rewarded, and false for a null or empty
    /// list.
    /// </summary>
    private bool canReward()
    {
        if(friends == null || friends.Count == 0)
        {
            return false;
        }
        bool ret = false;
        for(int i = 0;i < friends.Count;i ++)
        {
            if (friends[i].canReward)
            {
                return true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Same scan as canReward, but over hasPower, meaning some friend still has power to collect.
    /// </summary>
    private bool canGain()
    {
        if (friends == null || friends.Count == 0)
        {
            return false;
        }
        bool ret = false;
        for (int i = 0; i < friends.Count; i++)
        {
            if (friends[i].hasPower)
            {
                return true;
            }
        }
        return ret;
    }

    private bool canApply()
    {
        return addFriends != null && addFriends.Count > 0;
    }

    /// <summary>
    /// Turns off the first BoxCollider found in the button's children so it stops taking clicks,
    /// then swaps its sprite; a button without a collider only changes its look.
    /// </summary>
    private void SetButtonActive(GameObject button, bool enable, UISprite sprite, string enabledSprite, string disableSprite)
    {
        BoxCollider boxCollider = button.GetComponentInChildren<BoxCollider>();
        if (boxCollider != null)
        {
            boxCollider.enabled = enable;
        }
        sprite.spriteName = enable ? enabledSprite : disableSprite;
    }

    /// <summary>
    /// The confirm-delete button is enabled only in delete mode with at least one friend selected.
    /// </summary>
    private bool canSureDelete()
    {
        if(!friendList.IsInDelete)
        {
            return false;
        }
        for(int i = 0;i < friends.Count;i ++)
        {
            if(friends[i].isSelected)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A cached profile opens the detail window at once; otherwise the profile is fetched, cached
    /// and then shown. In both cases a callback that deactivates this window's GameObject is passed
    /// to the detail window.
    /// </summary>
    private void FriendDetail(string playerId)
    {
        if (players.ContainsKey(playerId))
        {
            ShowWindowWithOthersHide(gameObject, "ui_win_playerdetail", new object[] { players[playerId] }, true, () =>
            {
                gameObject.SetActive(false);
            });
        }
        else
        {
            SingleReq req = new SingleReq();
            req.playerId = playerId;
            HttpWrapper.instance.HttpRequest<SingleReq, PlayerBaseInfo>("FriendDetail", req, (resp) =>
            {
                players[playerId] = resp;
                ShowWindowWithOthersHide(gameObject, "ui_win_playerdetail", new object[] { players[playerId] }, true, () =>
                {
                    gameObject.SetActive(false);
                });
            }, null);
        }
    }

    /// <summary>
    /// Adapts the friend-list row callback to the id-based lookup.
    /// </summary>
    private void FriendDetail(FriendRecord record)
    {
        FriendDetail(record.playerId);
    }

    /// <summary>
    /// Adapts the add-list and apply-list row callbacks to the id-based lookup.
    /// </summary>
    private void FriendDetail(PlayerRecord record)
    {
        FriendDetail(record.playerId);
    }

    /// <summary>
    /// Sends one friend request; on success that player is removed from the suggestions so it
    /// cannot be requested twice from this list.
    /// </summary>
    private void ApplyFriend(PlayerRecord record)
    {
        SingleReq req = new SingleReq();
        req.playerId = record.playerId;
        HttpWrapper.instance.HttpRequest<SingleReq, SingleApplyResp>("SingleApply", req, (resp) =>
        {
            // Walking backwards keeps RemoveAt from skipping the next entry when several entries
            // share the same id.
            for (int i = addFriends.Count - 1; i >= 0; i--)
            {
                if (addFriends[i].playerId == record.playerId)
                {
                    addFriends.RemoveAt(i);
                }
            }
            addFriendList.UpdateList(addFriends);
            addFriendList.Reposition();
            checkAddFriendBtn();
        }, null);
    }

    /// <summary>
    /// Accepts one request. The row is dropped from page 3, and if the server returns the new
    /// friend record it is appended to friends and page 1 is redrawn.
    /// </summary>
    private void AgreeFriend(PlayerRecord record)
    {
        SingleReq req = new SingleReq();
        req.playerId = record.playerId;
        HttpWrapper.instance.HttpRequest<SingleReq, SingleAgreeResp>("SingleAgree", req, (resp) =>
        {
            for (int i = applyFriends.Count - 1; i >= 0; i--)
            {
                if (applyFriends[i].playerId == record.playerId)
                {
                    applyFriends.RemoveAt(i);
                }
            }
            applyFriendList.UpdateList(applyFriends);
            applyFriendList.Reposition();
            if (resp.friend != null)
            {
                friends.Add(resp.friend);
                friendList.UpdateList(friends);
                friendList.Reposition();
            }
            checkApplyFriendBtn();
        }, null);
    }

    /// <summary>
    /// Clicking the shared shadow background behind the window closes it the same way as the close
    /// button.
    /// </summary>
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
    }

    /// <summary>
    /// Declines one request by sending its id to RefuseOnce; OnRefuseOnceClick calls the same
    /// endpoint with an empty body to decline all.
    /// </summary>
    private void RefuseFriend(PlayerRecord record)
    {
        SingleReq req = new SingleReq();
        req.playerId = record.playerId;
        HttpWrapper.instance.HttpRequest<SingleReq, ServerAccept>("RefuseOnce", req, (resp) =>
        {
            for (int i = applyFriends.Count - 1; i >= 0; i--)
            {
                if (applyFriends[i].playerId == record.playerId)
                {
                    applyFriends.RemoveAt(i);
                }
            }
            applyFriendList.UpdateList(applyFriends);
            applyFriendList.Reposition();
            checkApplyFriendBtn();
        }, null);
    }

    /// <summary>
    /// Collects power from one friend. The server's player state is copied into the global
    /// PlayerInfo, the record's flag is cleared, and the amount from resp.count is shown in a
    /// floating message.
    /// </summary>
    private void OnGain(FriendRecord record)
    {
        SingleReq req = new SingleReq();
        req.playerId = record.playerId;
        HttpWrapper.instance.HttpRequest<SingleReq, GainResp>("SingleGain", req, (resp) =>
        {
            if(resp.playerInfo != null)
            {
                HttpWrapper.instance.PlayerInfo.CopyFrom(resp.playerInfo);
            }
            record.hasPower = false;
            friendList.Refresh();
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("GainPower"), resp.count), 2.0f, 0.5f);
            checkFriendBtn();
        }, null);
    }

    /// <summary>
    /// Clears canReward on every friend entry with this id, not just the passed record, then
    /// redraws only that record.
    /// </summary>
    private void OnReward(FriendRecord record)
    {
        SingleReq req = new SingleReq();
        req.playerId = record.playerId;
        HttpWrapper.instance.HttpRequest<SingleReq, RewardResp>("SingleReward", req, (resp) =>
        {
            // Matching by id keeps any other record object for the same player consistent with the
            // server.
            for(int i = 0;i < friends.Count;i ++)
            {
                if(friends[i].playerId == record.playerId)
                {
                    friends[i].canReward = false;
                }
            }
            friendList.UpdateValue(record);
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("RewardPower"), resp.count), 2.0f, 0.5f);
            checkFriendBtn();
        }, null);
    }

    /// <summary>
    /// Clears the unread-chat flag locally, with no server call, then opens the chat window for
    /// this friend's id and nickname.
    /// </summary>
    private void OnChat(FriendRecord record)
    {
        record.hasChat = false;
        ShowWindow(gameObject, "ui_win_chat", new object[] { record.playerId, record.nickName }, true, null);
    }

    /// <summary>
    /// Called back by the friend-battle window through cb. The parameters hide the fields of the
    /// same names, so the values the window passes are used. Opens the battle window on the root UI
    /// manager with a request that targets the opponent.
    /// </summary>
    private void DoBattle(PlayerBaseInfo myInfo, PlayerBaseInfo oppInfo)
    {
        SingleReq req = new SingleReq();
        req.playerId = oppInfo.playerID;
        ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { req, oppInfo.playerID, oppInfo.playerName, oppInfo.headTexture }, true, null);
    }

    /// <summary>
    /// Uses the same cache-or-fetch pattern as FriendDetail, then opens the friend-battle window
    /// with the own profile, the opponent's profile and DoBattle as its continuation.
    /// </summary>
    private void OnBattle(FriendRecord record)
    {
        if (players.ContainsKey(record.playerId))
        {
            Action<PlayerBaseInfo, PlayerBaseInfo> cb = DoBattle;
            oppInfo = players[record.playerId];
            ShowWindow(gameObject, "ui_win_friendbattle", new object[] { myInfo, players[record.playerId], cb }, true, null);
        }
        else
        {
            SingleReq req = new SingleReq();
            req.playerId = record.playerId;
            HttpWrapper.instance.HttpRequest<SingleReq, PlayerBaseInfo>("FriendDetail", req, (resp) =>
            {
                // The player cache is shared with FriendDetail, so a profile fetched by either
                // path is reused by the other.
                players[record.playerId] = resp;
                oppInfo = players[record.playerId];
                Action<PlayerBaseInfo, PlayerBaseInfo> cb = DoBattle;
                ShowWindow(gameObject, "ui_win_friendbattle", new object[] { myInfo, players[record.playerId], cb }, true, null);
            }, null);
        }
    }

    /// <summary>
    /// Toggles a row's selection for delete mode and re-evaluates whether delete can be confirmed.
    /// </summary>
    private void OnSelect(FriendRecord record)
    {
        record.isSelected = !record.isSelected;
        friendList.UpdateValue(record);
        checkFriendBtn();
    }

    /// <summary>
    /// Used as the group key when CacheAssets preloads the list item assets.
    /// </summary>
    protected override string groupName
    {
        get
        {
            return "friends";
        }
    }

    /// <summary>
    /// Restarts the main background music whenever the window is unhidden.
    /// </summary>
    public override void doUnhide()
    {
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true);
    }

    /// <summary>
    /// The friends page is selected only after the base show sequence finishes, then the caller's
    /// onFinished runs if one was given.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        base.DoInitShow(pars, () =>
        {
            pageTable.Check(1);
            if (onFinished != null)
            {
                onFinished();
            }
        });
    }

    /// <summary>
    /// Writes a label like "12/50" for 12 friends against a limit of 50. In delete mode the delete
    /// button becomes a confirm button that needs a selection; otherwise it is enabled whenever
    /// there is at least one friend.
    /// </summary>
    private void checkFriendBtn()
    {
        friendCount.text = friends.Count.ToString() + "/" + maxCount.ToString();
        if (friendList.IsInDelete)
        {
            deleteText.text = Localization.instance.Get("DeleteFriendSure");
            cancelBtn.SetActive(true);
            SetButtonActive(deleteBtn, canSureDelete(), deleteSprite, "ui_com_anniu1", "ui_com_anniu8");
        }
        else
        {
            deleteText.text = Localization.instance.Get("DeleteFriend");
            cancelBtn.SetActive(false);
            SetButtonActive(deleteBtn, friends.Count > 0, deleteSprite, "ui_com_anniu1", "ui_com_anniu8");
        }
        SetButtonActive(gainOnceBtn, canGain(), gainOnceSprite, "ui_com_anniu1", "ui_com_anniu8");
        SetButtonActive(rewardOnceBtn, canReward(), rewardOnceSprite, "ui_com_anniu1", "ui_com_anniu8");
        // The page-1 badge shows while any friend has power to collect, and the page-3 badge while
        // requests are pending.
        friendHint.SetActive(canGain());
        applyHint.SetActive(hasApplies());
    }

    /// <summary>
    /// Enables bulk apply only when the suggestion list is loaded and not empty.
    /// </summary>
    private void checkAddFriendBtn()
    {
        SetButtonActive(applyOnceBtn, canApply(), applyOnceSprite, "ui_com_anniu1", "ui_com_anniu8");
        friendHint.SetActive(canGain());
        applyHint.SetActive(hasApplies());
    }

    /// <summary>
    /// Agree-all and refuse-all follow the same condition; only their enabled sprites differ.
    /// </summary>
    private void checkApplyFriendBtn()
    {
        SetButtonActive(agreeOnceBtn, hasApplies(), agreeOnceSprite, "ui_com_anniu5", "ui_com_anniu8");
        SetButtonActive(refuseOnceBtn, hasApplies(), refuseOnceSprite, "ui_com_anniu1", "ui_com_anniu8");
        friendHint.SetActive(canGain());
        applyHint.SetActive(hasApplies());
    }

    /// <summary>
    /// Index 1 is friends, 2 is suggestions and 3 is requests; any other index does nothing. On a
    /// page's first visit the list is fetched and stored only after CacheAssets finishes for that
    /// page's item asset. Later visits just reposition the list and recompute buttons.
    /// </summary>
    private void OnPageChanged(int index, GameObject target)
    {
        if(index == 1)
        {
            if(friends == null)
            {
                ServerAccept greq = new ServerAccept();
                HttpWrapper.instance.HttpRequest<ServerAccept, InitFriendResp>("CheckFriends", greq, (resp) =>
                {
                    SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
                    {
                        // Once this assignment runs, friends is non-null and later visits to page
                        // 1 skip the request.
                        friends = resp.friends;
                        hasApply = resp.hasApply;
                        myInfo = resp.myInfo;
                        maxCount = resp.maxCount;
                        // Shows the player's own id.
                        idText.text = myInfo.playerID;
                        friendList.UpdateList(friends);
                        friendList.Reposition();
                        checkFriendBtn();
                    }, "ui_item_friend");
                }, null);
            }
            else
            {
                friendList.Reposition();
                checkFriendBtn();
            }
        }
        else if(index == 2)
        {
            if(addFriends == null)
            {
                ServerAccept greq = new ServerAccept();
                HttpWrapper.instance.HttpRequest<ServerAccept, RefreshFriendResp>("RefreshFriend", greq, (resp) =>
                {
                    SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
                    {
                        addFriends = resp.players;
                        addFriendList.UpdateList(addFriends);
                        addFriendList.Reposition();
                        checkAddFriendBtn();
                    }, "ui_item_addfriend");
                }, null);
            }
            else
            {
                addFriendList.Reposition();
                checkAddFriendBtn();
            }
        }
        else if(index == 3)
        {
            if(applyFriends == null)
            {
                ServerAccept greq = new ServerAccept();
                HttpWrapper.instance.HttpRequest<ServerAccept, InitApplyResp>("CheckApplies", greq, (resp) =>
                {
                    SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
                     {
                         applyFriends = resp.applies;
                         applyFriendList.UpdateList(applyFriends);
                         applyFriendList.Reposition();
                         checkApplyFriendBtn();
                     }, "ui_item_applyfriend");
                }, null);
            }
            else
            {
                applyFriendList.Reposition();
                checkApplyFriendBtn();
            }
        }
    }

    private void OnCloseClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    /// <summary>
    /// Replaces the suggestions with a new batch from the server; unlike the first load, it does
    /// not wait for CacheAssets.
    /// </summary>
    private void OnRefreshClick(GameObject sender)
    {
        ServerAccept req = new ServerAccept();
        HttpWrapper.instance.HttpRequest<ServerAccept, RefreshFriendResp>("RefreshFriend", req, (resp) =>
        {
            addFriends = resp.players;
            addFriendList.UpdateList(resp.players);
            addFriendList.Reposition();
            checkAddFriendBtn();
        }, null);
    }

    /// <summary>
    /// An empty search box shows a hint and sends nothing. A status of 0 replaces the suggestions
    /// with the single result. Any other status selects a message key by number, so status 2 reads
    /// "FriendStatus_2", and the entered text is formatted into that message.
    /// </summary>
    private void onSearchClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        if(string.IsNullOrEmpty(input.value))
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("NullSearchFriendInput"), 2.0f, 0.5f);
        }
        else
        {
            SingleReq req = new SingleReq();
            req.playerId = input.value;
            HttpWrapper.instance.HttpRequest<SingleReq, SearchResult>("SearchFriend", req, (resp) =>
            {
                if(resp.status == 0)
                {
                    List<PlayerRecord> records = new List<PlayerRecord>();
                    records.Add(resp.record);
                    addFriends = records;
                    addFriendList.UpdateList(addFriends);
                    addFriendList.Reposition();
                }
                else
                {
                    SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("FriendStatus_" + resp.status), input.value), 2.0f, 0.5f);
                }
                checkAddFriendBtn();
            }, null);
        }
    }

    /// <summary>
    /// Sends every suggested id in one MultApply request; on success the whole list is cleared
    /// without checking the response.
    /// </summary>
    private void OnApplyOnceClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        if(addFriends.Count == 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("NoFriendToApply"), 2.0f, 0.5f);
        }
        else
        {
            MultApply req = new MultApply();
            for(int i = 0;i < addFriends.Count;i ++)
            {
                req.targetIds.Add(addFriends[i].playerId);
            }
            HttpWrapper.instance.HttpRequest<MultApply, MultApplyResp>("MultApply", req, (resp) =>
            {
                addFriends.Clear();
                addFriendList.UpdateList(addFriends);
                addFriendList.Reposition();
                checkAddFriendBtn();
            }, null);
        }
    }

    /// <summary>
    /// An empty request list shows the same "NoFriendToApply" message used by the other bulk
    /// handlers.
    /// </summary>
    private void OnRefuseOnceClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        if (applyFriends.Count == 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("NoFriendToApply"), 2.0f, 0.5f);
        }
        else
        {
            ServerAccept req = new ServerAccept();
            HttpWrapper.instance.HttpRequest<ServerAccept, ServerAccept>("RefuseOnce", req, (resp) =>
             {
                 applyFriends.Clear();
                 applyFriendList.UpdateList(applyFriends);
                 applyFriendList.Reposition();
                 checkApplyFriendBtn();
             }, null);
        }
    }

    /// <summary>
    /// Accepts all requests; the friends the server returns are appended to page 1's list and the
    /// request list is cleared.
    /// </summary>
    private void OnAgreeOnceClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        if(applyFriends.Count == 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("NoFriendToApply"), 2.0f, 0.5f);
        }
        else
        {
            ServerAccept req = new ServerAccept();
            HttpWrapper.instance.HttpRequest<ServerAccept, AllAgreeResp>("AgreeAll", req, (resp) =>
            {
                applyFriends.Clear();
                applyFriendList.UpdateList(applyFriends);
                applyFriendList.Reposition();
                friends.AddRange(resp.friends);
                friendList.UpdateList(friends);
                checkApplyFriendBtn();
            }, null);
        }
    }

    /// <summary>
    /// Works in two steps: the first click only enters delete mode, and the second sends the
    /// selected ids. The selected records are captured before the request, so the success callback
    /// removes exactly those objects by reference and leaves delete mode.
    /// </summary>
    private void OnDeleteFriendClick(GameObject sender)
    {
        if (!friendList.IsInDelete)
        {
            friendList.IsInDelete = true;
            checkFriendBtn();
        }
        else
        {
            DeleteFriendReq req = new DeleteFriendReq();
            List<FriendRecord> records = new List<FriendRecord>();
            for (int i = 0; i < friends.Count; i++)
            {
                if (friends[i].isSelected)
                {
                    records.Add(friends[i]);
                    req.ids.Add(friends[i].playerId);
                }
            }
            HttpWrapper.instance.HttpRequest<DeleteFriendReq, ServerAccept>("DeleteFriend", req, (resp) =>
            {
                friendList.IsInDelete = false;
                for (int i = records.Count - 1; i >= 0; i--)
                {
                    friends.Remove(records[i]);
                }
                friendList.UpdateList(friends);
                checkFriendBtn();
            }, null);
        }
    }

    /// <summary>
    /// Leaves delete mode and recomputes buttons; the isSelected flags on records are not touched
    /// here.
    /// </summary>
    private void OnCancelDeleteClick(GameObject sender)
    {
        friendList.IsInDelete = false;
        checkFriendBtn();
    }

    /// <summary>
    /// Collects power from all friends at once. On success every friend's hasPower is cleared
    /// locally, the returned player state is copied, and the total from resp.count is shown.
    /// </summary>
    private void OnGainOnceClick(GameObject sender)
    {
        if (friends.Count == 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("NoFriend"), 2.0f, 0.5f);
        }
        else
        {
            ServerAccept req = new ServerAccept();
            HttpWrapper.instance.HttpRequest<ServerAccept, GainResp>("GainAll", req, (resp) =>
            {
                for (int i = 0; i < friends.Count; i++)
                {
                    friends[i].hasPower = false;
                }
                if (resp.playerInfo != null)
                {
                    HttpWrapper.instance.PlayerInfo.CopyFrom(resp.playerInfo);
                }
                friendList.Refresh();
                SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("GainPower"), resp.count), 2.0f, 0.5f);
                checkFriendBtn();
            }, null);
        }
    }

    /// <summary>
    /// Rewards all friends at once. On success canReward is cleared on every entry and the total
    /// from resp.count is shown.
    /// </summary>
    private void OnRewardOnceClick(GameObject sender)
    {
        if (friends.Count == 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("NoFriend"), 2.0f, 0.5f);
        }
        else
        {
            ServerAccept req = new ServerAccept();
            HttpWrapper.instance.HttpRequest<ServerAccept, RewardResp>("RewardAll", req, (resp) =>
            {
                for (int i = 0; i < friends.Count; i++)
                {
                    friends[i].canReward = false;
                }
                friendList.Refresh();
                SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("RewardPower"), resp.count), 2.0f, 0.5f);
                checkFriendBtn();
            }, null);
        }
    }
}
