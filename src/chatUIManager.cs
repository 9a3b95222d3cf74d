/*
 * Runs a chat window that shows either channel chat across tabbed pages or a one-to-one
 * conversation with one player, depending on the first argument passed to DoInitShow. After
 * fetching the local player's details and caching the row prefabs, it starts a coroutine that
 * polls the server every deltaT seconds through doSyncRequest. Returned messages are appended as
 * left or right rows in the grid picked by the current page. Sending goes through OnSpeakClick,
 * which needs an unlocked level and a spare item of KEY_XIAOLABA. Tapping another player's head
 * opens a popup whose buttons act on the stored selectDetail to add, inspect, challenge or block
 * that player, and the block list is replaced from each server reply.
 */
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

public sealed class chatUIManager : UIManager
{
    private const string KEY_XIAOLABA = "item_xiaohao_xiaolaba";

    public const string Default_Head = "ui_head_npc54";

    public UIInput input;
    public UIGrid grid;
    public UIGrid legionGrid;

    public UIScrollView chatArea;

    private UIScrollView legionChatArea;

    private GameObject addBack;
    private GameObject addWindow;

    private GameObject addFriendBtn;

    private UIPageTable pageTable;
    /// <summary>
    /// True for channel chat, false for a one-to-one conversation; set by DoInitShow and combined
    /// with current to choose the active grid, scroll view and time cursor.
    /// </summary>
    bool isSysChat=true;

    private GameObject blockBtn;

    private ChatBlockPlayerList blockPlayerList;

    /// <summary>
    /// Polling interval in seconds for syncChat, set to 20 in initChat.
    /// </summary>
    private float deltaT;
    /// <summary>
    /// Server time cursors for the grid and legionGrid streams; both start at "-1" and advance only
    /// when a reply carries messages.
    /// </summary>
    private string time;
    private string legionChatTime;

    /// <summary>
    /// Callback given in channel mode; DoUpdate invokes it after a head change.
    /// </summary>
    private System.Action updatePlayer;
    private string playerId;
    private string nickName;

    /// <summary>
    /// Message whose head was last tapped; the popup buttons act on its sender and return early
    /// while it is null.
    /// </summary>
    private ChatDetail selectDetail;
    private PlayerBaseInfo myInfo;
    private PlayerBaseInfo oppInfo;

    private int current;
    /// <summary>
    /// Set while a sync request is in flight so polls do not overlap; also set true on some pages
    /// so doSyncRequest returns at once there.
    /// </summary>
    private bool isInSyncChat;

    private static System.Action<SingleApplyResp> brf;

    /// <summary>
    /// Cursor for the one-to-one sync: -1 on the first request, 1 after any reply.
    /// </summary>
    private int sysSingleChatTime = -1;

    private Dictionary<string, PlayerBaseInfo> players = new Dictionary<string, PlayerBaseInfo>();  // 缓存玩家基础信息

    private List<PlayerBaseInfo> blockedPlayers = new List<PlayerBaseInfo>();  // 黑名单玩家信息

    protected override string groupName
    {
        get
        {
            return "UI_CHAT_MAIN";
        }
    }

    /// <summary>
    /// Widgets are fetched by position from container components, so the container entries must
    /// follow these indices; goList holds the chat area, popup backdrop, popup, add-friend button,
    /// second chat area, block button and block list host in slots 0 to 6.
    /// </summary>
    protected override void InitOther()
    {
        this.ShowWindowAni = true;
        this.BackWindowAni = true;

        this.ShowShadow = true;

        var inputList = this.GetComponent<UIInputContainer>().inputs;
        var gridList = this.GetComponent<UIGridContainer>().grids;
        var goList = this.GetComponent<GameObjectContainer>().pars;

        this.input = inputList[0];

        this.grid = gridList[0];
        this.legionGrid = gridList[1];

        this.chatArea = goList[0].GetComponent<UIScrollView>();

        this.addBack = goList[1];
        this.addWindow = goList[2];
        this.addFriendBtn = goList[3];

        this.legionChatArea = goList[4].GetComponent<UIScrollView>();

        // The head popup and its backdrop stay hidden until onHeadClick.
        this.addBack.SetActive(false);
        this.addWindow.SetActive(false);

        var pageTableList = GetComponent<UIPageTableContainer>().pageTables;

        this.pageTable = pageTableList[0];

        this.pageTable.doOnShow = OnPageShow;

        this.blockBtn = goList[5];

        this.blockPlayerList = goList[6].AddComponent<ChatBlockPlayerList>();
        // Unblock taps in the list call back into UnBlockPlayer.
        this.blockPlayerList.OnBtnClick = UnBlockPlayer;
    }

    /// <summary>
    /// Called by the page table when a tab shows. Pages 1 and 2 clear isInSyncChat so polling runs;
    /// any other page sets it true, which makes doSyncRequest return without a request, and redraws
    /// the block list from the cached blockedPlayers.
    /// </summary>
    void OnPageShow(int index, GameObject obj)
    {
        current = index;

        Localization loc = Localization.instance;

        if (current == 1)
        {
            isInSyncChat = false;
        }
        else if (current == 2)
        {
            isInSyncChat = false;
        }
        else
        {
            isInSyncChat = true;  

            blockPlayerList.UpdateList(blockedPlayers, 0);
            blockPlayerList.Reposition();
        }

        // Fetches the new page at once instead of waiting up to deltaT for the next poll.
        doSyncRequest();
    }

    /// <summary>
    /// Page 1 and one-to-one chat share grid; every other channel page uses legionGrid. For
    /// example, channel chat on page 2 writes to legionGrid, while one-to-one chat always writes to
    /// grid because isSysChat is false.
    /// </summary>
    private UIGrid currentGrid
    {
        get
        {
            if (isSysChat && current != 1)
            {
                return this.legionGrid;
            }
            else
            {
                return this.grid;
            }
        }
    }

    /// <summary>
    /// Follows the same rule as currentGrid so rows and scrolling stay on one view.
    /// </summary>
    private UIScrollView currentChatArea
    {
        get
        {

            if (isSysChat && current != 1)
            {
                return this.legionChatArea;
            }
            else
            {
                return this.chatArea;
            }
        }
    }

    /// <summary>
    /// Reads and writes the cursor belonging to the active grid, so each stream keeps its own
    /// position.
    /// </summary>
    private string currentTime
    {
        set
        {
            if (isSysChat && current != 1)
            {
                this.legionChatTime = value;
            }
            else
            {
                this.time = value;
            }
        }
        get
        {
            if (isSysChat && current != 1)
            {
                return legionChatTime;
            }
            else
            {
                return time;
            }
        }
    }

    /// <summary>
    /// Loops until the coroutine is stopped; a tick that is skipped by doSyncRequest just waits for
    /// the next one.
    /// </summary>
    private IEnumerator syncChat()
    {
        while (true)
        {
            doSyncRequest();
            yield return new WaitForSeconds(deltaT);
        }
    }

    /// <summary>
    /// A string first argument means one-to-one chat with objs[0] as the player id and objs[1] as
    /// the nickname; anything else is cast to the update callback for channel mode. Everything
    /// after the FriendDetail reply waits until the assets are cached, so rows can be created from
    /// the cache.
    /// </summary>
    protected override void DoInitShow(object[] objs, System.Action onFinished)
    {
        if (objs[0] is string)
        {
            isSysChat = false;
            playerId = (string)objs[0];
            nickName = (string)objs[1];
        }
        else
        {
            updatePlayer = (System.Action)objs[0];
            isSysChat = true;
        }

        var assets = new List<string>() { "ui_win_chat_detail", "ui_win_chat_detail_left",
            "ui_item_chatblockplayer"
        };



        // Requests the local player's details, kept in myInfo for the battle window.
        SingleReq req = new SingleReq()
        {
            playerId = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId,
        };

        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<SingleReq, PlayerBaseInfo>("FriendDetail", req, resp =>
        {
            myInfo = resp;
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                Localization loc = Localization.instance;

                this.initChat();

                if (isSysChat)
                {
                    pageTable.gameObject.SetActive(true);
                    this.pageTable.Check(1);
                }
                else
                {
                    pageTable.gameObject.SetActive(false);
                }

                onFinished();

                // The coroutine's first pass calls doSyncRequest immediately, then every deltaT
                // seconds.
                this.StartCoroutine(this.syncChat());

                InitBlockedPlayers();

            }, assets.ToArray());
        }, null, true, true, true, true);
    }

    /// <summary>
    /// Calls BlockPlayer with no sender id and replaces blockedPlayers with the returned list.
    /// </summary>
    public void InitBlockedPlayers()
    {
        SingletonBehaviour<HttpWrapper>.instance.BlockPlayer(string.Empty, resp =>
        {
            blockedPlayers = resp.blockPlayers;
        }, null);
    }


    /// <summary>
    /// Resets both cursors to "-1", clears the input and frees rows under the current grid. It also
    /// looks up the player's KEY_XIAOLABA item, which OnSpeakClick checks before sending.
    /// </summary>
    public void initChat()
    {
        this.grid.sortByPos = false;
        this.legionGrid.sortByPos = false;

        // A relative reset position of (1, 1) makes ResetPosition show the far end of the list,
        // where new rows are appended.
        this.chatArea.relativePositionOnReset = new Vector2(1f, 1f);
        this.legionChatArea.relativePositionOnReset = new Vector2(1f, 1f);

        this.input.value = string.Empty;
        this.input.label.text = string.Empty;

        this.deltaT = 20;
        this.time = "-1";
        this.legionChatTime = "-1";

        for (var i = 0; i < this.currentGrid.transform.childCount; i++)
        {
            this.currentGrid.transform.GetChild(i).gameObject.Free();
        }

        ITEM_XIAOLABA = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(KEY_XIAOLABA);
    }

    /// <summary>
    /// Channel mode asks for messages after currentTime on the current page type; one-to-one mode
    /// asks with sysSingleChatTime and the friend id. isInSyncChat blocks a second request until
    /// the reply arrives.
    /// </summary>
    void doSyncRequest()
    {
        if (isInSyncChat)
            return;

        if (isSysChat)
        {
            isInSyncChat = true;

            // The page is captured so a reply for a page the user has since left is dropped
            // instead of landing in the wrong grid.
            var page = current;
            SysChatReq req = new SysChatReq()
            {
                time = this.currentTime,
                chatType = current,
            };

            SingletonBehaviour<HttpWrapper>.instance.syncChatInfo(req, (x) =>
            {
                if (page != current)
                {
                    return;
                }
                this.addChat(x.detailList);
                // The cursor only moves when messages arrive, so an empty reply keeps the same
                // starting point for the next poll.
                if (x.detailList != null && x.detailList.Count != 0)
                {
                    this.currentTime = x.time;
                }
                isInSyncChat = false;
            }, null);
        }
        else
        {
            isInSyncChat = true;

            SysSingleChatReq req = new SysSingleChatReq()
            {
                time = sysSingleChatTime,
                friendId = playerId,
            };

            SingletonBehaviour<HttpWrapper>.instance.HttpRequest<SysSingleChatReq, ChatInfo>("SysSingleChat", req, x =>
            {
                addChat(x.detailList);
                sysSingleChatTime = 1;

                isInSyncChat = false;

            }, null, true, true, true, true);
        }
    }

    private int NUM_XIAOLABA = 0;
    private PackageItemInfo ITEM_XIAOLABA;

    /// <summary>
    /// Checks run in order: level against the unlock level, then the item count, then non-empty
    /// input and a page other than 3; any failure returns without a request. Content passes through
    /// WordFilter before sending.
    /// </summary>
    void OnSpeakClick(GameObject sender)
    {
        var unlockLv = SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockChat;
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < unlockLv)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("ChatUnlock"), unlockLv), 2.0f, 0.5f);
            return;
        }

        Localization loc = Localization.instance;
        if (ITEM_XIAOLABA == null || ITEM_XIAOLABA.count <= 0)
        {
            ShowAlertView(loc.Get("BuyTitle"), loc.Get("chat_buyxiaolaba"), loc.Get("sure"), null, string.Empty, null, false);
            return;
        }

        var c = input.value;
        if (string.IsNullOrEmpty(c) ||current==3)
        {
            return;
        }

        if (isSysChat)
        {
            DoChatReq req = new DoChatReq()
            {
                time = this.currentTime,
                content = WordFilter.FilterInvalid(c),
                chatType = current,
            };

            SingletonBehaviour<HttpWrapper>.instance.doChat(req, x =>
            {
                // The reply carries the remaining item count, which updates the cached item for
                // the next check.
                this.ITEM_XIAOLABA.count = x.num_xiaolaba;
                this.addChat(x.detailList);
                this.currentTime = x.time;

                this.input.value = string.Empty;
                this.input.label.text = string.Empty;

                // The silence notice appears only for a silence of at least one hour.
                if (x.silenced && x.silenceHour >= 1)
                {
                    SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("chatsilencedhour"), x.silenceHour), 2.0f, 0.5f);
                }
            }, null);
        }
        else
        {
            // One-to-one sending uses a fixed time of 1 and the friend id.
            SingleChatReq req = new SingleChatReq()
            {
                time =1,
                friendId = playerId,
                content = WordFilter.FilterInvalid(c),
            };

            SingletonBehaviour<HttpWrapper>.instance.HttpRequest<SingleChatReq, ChatInfo>("DoSingleChat", req, x =>
            {
                this.ITEM_XIAOLABA.count = x.num_xiaolaba;
                this.addChat(x.detailList);
                // In one-to-one mode currentTime resolves to the time field, not
                // sysSingleChatTime.
                this.currentTime = x.time;

                this.input.value = string.Empty;
                this.input.label.text = string.Empty;
                if (x.silenced && x.silenceHour >= 1)
                {
                    SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("chatsilencedhour"), x.silenceHour), 2.0f, 0.5f);
                }

            }, null, true, true, true, true);
        }

    }

    /// <summary>
    /// Own messages go through initMySpeak and others through initOtherSpeak. Null or empty lists
    /// change nothing, and the grid is repositioned and scrolled only once per batch.
    /// </summary>
    void addChat(List<ChatDetail> chatList)
    {
        if (chatList == null || chatList.Count == 0) return;  

        if (this.currentGrid == null)
        {
            return;
        }

        foreach (var c in chatList)
        {
            if (c.isMy)
                initMySpeak(c);
            else
                initOtherSpeak(c);
        }

        this.currentGrid.Reposition();
        this.currentChatArea.ResetPosition();
    }

    /// <summary>
    /// Builds a right-hand row from the cached prefab, parents it under the active grid on that
    /// grid's layer and binds the message as the player's own.
    /// </summary>
    void initMySpeak(ChatDetail detail)
    {
        var next = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_chat_detail") as GameObject;
        LocalUtils.Utils.SetActive(next, true);
        var prop = next.GetComponent<ChatRowProp>() ?? next.AddComponent<ChatRowProp>();

        next.MakeRelation(this.currentGrid.gameObject, true);
        NGUITools.SetLayer(next.gameObject, this.currentGrid.gameObject.layer);

        prop.BindValue(detail, true);
    }

    void OnCloseBackClick(GameObject sender)
    {
        this.addWindow.SetActive(false);
        this.addBack.SetActive(false);
    }

    /// <summary>
    /// Sends a friend apply for the selected sender; the reply is ignored.
    /// </summary>
    void OnAddFriendClick(GameObject sender)
    {
        if (selectDetail == null)
            return;

        SingleReq req = new SingleReq()
        {
            playerId = selectDetail.senderId,
        };
        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<SingleReq, SingleApplyResp>("SingleApply", req, resp =>
        {
        }, null, true, true, true, true);
    }

    void OnDetailClick(GameObject sender)
    {
        if (selectDetail == null)
        {
            return;
        }

        // Player details are cached by sender id. Later taps on detail or challenge for the
        // same sender reuse the cached details once the first reply has arrived.
        var senderId = selectDetail.senderId;
        if (players.ContainsKey(senderId))
        {
            ShowWindowWithOthersHide(this.gameObject, "ui_win_playerdetail", new object[] { players[senderId] }, true, () => { this.gameObject.SetActive(false); });
        }
        else
        {
            var req = new SingleReq
            {
                playerId = senderId
            };

            SingletonBehaviour<HttpWrapper>.instance.HttpRequest<SingleReq, PlayerBaseInfo>("FriendDetail", req, resp =>
            {
                players[senderId] = resp as PlayerBaseInfo;
                ShowWindowWithOthersHide(this.gameObject, "ui_win_playerdetail", new object[] { players[senderId] }, true, () => { this.gameObject.SetActive(false); });
            }, null, true, true, true, true);
        }
    }


    /// <summary>
    /// The block reply carries the full list, which replaces the local one before rows from blocked
    /// senders are freed from the active grid.
    /// </summary>
    void OnBlockClick(GameObject sender)
    {
        if (selectDetail == null)
        {
            return;
        }

        SingletonBehaviour<HttpWrapper>.instance.BlockPlayer(selectDetail.senderId, resp =>
        {
            blockedPlayers = resp.blockPlayers;
            RemoveBlockedPlayerChat();
            selectDetail = null;
            this.addWindow.SetActive(false);

        }, null);
    }

    /// <summary>
    /// Replaces the list with the server's reply and redraws the block list; chat rows freed
    /// earlier are not restored.
    /// </summary>
    void UnBlockPlayer(PlayerBaseInfo player)
    {
        SingletonBehaviour<HttpWrapper>.instance.UnBlockPlayer(player.playerID, resp =>
        {
            blockedPlayers = resp.blockPlayers;
            blockPlayerList.UpdateList(blockedPlayers, 0);
            blockPlayerList.Reposition();
        }, null);
    }

    /// <summary>
    /// Frees each row in the active grid whose SenderId matches a blocked playerID, then
    /// repositions once.
    /// </summary>
    void RemoveBlockedPlayerChat()
    {
        for (var i = 0; i < this.currentGrid.transform.childCount; i++)
        {
            var prop = this.currentGrid.transform.GetChild(i).gameObject.GetComponent<ChatRowProp>();

            if (prop != null && blockedPlayers.Exists(p => p.playerID.Equals(prop.SenderId)))
            {
                prop.gameObject.Free();
            }
        }

        this.currentGrid.Reposition();
        this.currentChatArea.ResetPosition();
    }

    /// <summary>
    /// Opens the action popup beside the tapped head with a scaled offset, so at a scale of 1.5 it
    /// sits 210 units right of and 150 below the head. Add friend is enabled only for other players
    /// who are not friends, and block only when the sender is not already blocked.
    /// </summary>
    void onHeadClick(ChatDetail chatDetail,Vector3 pos)
    {
        addBack.SetActive(true);
        selectDetail = chatDetail;

        var scale = SingletonBehaviour<ScaleManager>.instance.Scale;
        this.addWindow.transform.position = new Vector3(pos.x + scale * 140, pos.y - scale * 100, pos.z);
        this.addWindow.SetActive(true);
        ButtonHelper.SetButtonEnabledOrange(addFriendBtn, !chatDetail.isFriend && !chatDetail.isMy);
        ButtonHelper.SetButtonEnabledOrange(blockBtn, !blockedPlayers.Exists(p => p.playerID.Equals(chatDetail.senderId)));
        MarkChangedHelper.MarkChanged(this.addBack);
    }


    /// <summary>
    /// Differs from initMySpeak only in the prefab, the false flag to BindValue and the head click
    /// hook that opens the popup.
    /// </summary>
    void initOtherSpeak(ChatDetail detail)
    {
        var next = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_chat_detail_left") as GameObject;
        LocalUtils.Utils.SetActive(next, true);
        var prop = next.GetComponent<ChatRowProp>() ?? next.AddComponent<ChatRowProp>();

        next.MakeRelation(this.currentGrid.gameObject, true);
        NGUITools.SetLayer(next.gameObject, this.currentGrid.gameObject.layer);

        prop.BindValue(detail, false);
        prop.onHeadClick = onHeadClick;
    }

    void OnCloseClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }


    /// <summary>
    /// Passes the cursor and page so the head window can return a ChatInfo that DoUpdate appends
    /// here.
    /// </summary>
    void OnChangeLogoClick(GameObject sender)
    {
        System.Action<ChatInfo> act = DoUpdate;

        ShowWindow(this.gameObject, "ui_win_choosehead", new object[] { act , currentTime,current}, true, null);
    }

    /// <summary>
    /// Moves the cursor only for a non-empty batch, matching doSyncRequest.
    /// </summary>
    void DoUpdate(ChatInfo chatInfo)
    {
        if (updatePlayer != null)
        {
            updatePlayer();
        }

        if (chatInfo.detailList != null && chatInfo.detailList.Count != 0)
        {
            addChat(chatInfo.detailList);
            currentTime = chatInfo.time;
        }
    }

    /// <summary>
    /// Tapping the shadow behind the window closes it like the close button.
    /// </summary>
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
    }


    /// <summary>
    /// Uses the same player cache as OnDetailClick; myInfo and the opponent's details go to the
    /// battle window, which calls DoBattle.
    /// </summary>
    void OnBattleClick(GameObject sender)
    {
        if (selectDetail == null) return;

        var senderId = selectDetail.senderId;
        if (players.ContainsKey(senderId))
        {
            oppInfo = players[senderId] as PlayerBaseInfo;
            System.Action<PlayerBaseInfo, PlayerBaseInfo> act = DoBattle;
            ShowWindow(this.gameObject, "ui_win_friendbattle", new object[] { myInfo, oppInfo, act }, true, null);
        }
        else
        {
            var req = new SingleReq
            {
                playerId = senderId
            };
            SingletonBehaviour<HttpWrapper>.instance.HttpRequest<SingleReq, PlayerBaseInfo>("FriendDetail", req, resp =>
            {
                players[senderId] = resp as PlayerBaseInfo;
                oppInfo = players[senderId] as PlayerBaseInfo;
                System.Action<PlayerBaseInfo, PlayerBaseInfo> act = DoBattle;
                ShowWindow(this.gameObject, "ui_win_friendbattle", new object[] { myInfo, oppInfo, act }, true, null);
            }, null, true, true, true, true);
        }

    }

    /// <summary>
    /// Opens the battle window on the root UI manager, hiding others, with a request for the
    /// opponent plus their id, name and head texture.
    /// </summary>
    void DoBattle(PlayerBaseInfo myInfo, PlayerBaseInfo oppInfo)
    {
        SingleReq req = new SingleReq()
        {
            playerId = oppInfo.playerID,
        };
        ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { req, oppInfo.playerID, oppInfo.playerName, oppInfo.headTexture });
    }

}
