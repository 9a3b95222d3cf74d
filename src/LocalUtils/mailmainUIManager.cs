/*
 * Runs the mail window, with two tabs that split the mails by mailType into announcements and
 * rewards. DoInitShow fetches the mail list from the server into mails, caches the row prefab and
 * only then builds the list, so every other method expects mails to be loaded. Row clicks mark the
 * mail read and open the detail window, whose changes come back through UpdateValue. Bulk claim
 * and bulk delete collect the qualifying mails into tempmails, send one request for all of them,
 * and then rebuild the list, the tab hints and the button states.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoTest;

namespace LocalUtils
{
    public sealed class mailmainUIManager : UIManager
    {
        /// <summary>
        /// The cache group that the row prefab is loaded under in DoInitShow.
        /// </summary>
        protected override string groupName { get { return "MAIN_MAIL"; } }

        //控件
        public MailList mailList;
        public GameObject hintGongGao;
        public GameObject hintJiangLi;
        public GameObject allattachBtn;
        public GameObject alldeleteBtn;

        public UIPageTable pageTable;

        /// <summary>
        /// The full mail list from the server, covering both tabs. The list shown on screen is a
        /// filtered view of it.
        /// </summary>
        private List<PlayerMailDetail> mails;
        private Action onUpdate;

        private bool haveReward;
        private bool havemail;

        private GameObject viewObj;

        /// <summary>
        /// The tab currently shown, reused to rebuild the list after deletions and claims.
        /// </summary>
        private EmailType currentMailType;

        /// <summary>
        /// Container indexes must match the prefab: objects 0–4 are the list root, the two tab
        /// hints and the two bulk buttons. The MailList component is added here at runtime.
        /// </summary>
        protected override void InitOther()
        {
            ShowWindowAni = true;
            BackWindowAni = true;
            ShowShadow = true;
            var pars = GetComponent<GameObjectContainer>().pars;
            var pageTables = GetComponent<UIPageTableContainer>().pageTables;
            mailList = pars[0].AddComponent<MailList>();
            hintGongGao = pars[1];
            hintJiangLi = pars[2];
            allattachBtn = pars[3];
            alldeleteBtn = pars[4];
            pageTable = pageTables[0];
            pageTable.doOnShow = OnPageChanged;
            mailList.OnDetailClick = OnRowClick;
        }

        protected override void DoInitShow(object[] objs, Action onFinished)
        {
            onUpdate = objs[0] as Action;
            SingletonBehaviour<HttpWrapper>.instance.getMailList((PlayerMailInfo resp) =>
            {
                mails = resp.mails;
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
                {
                    // The window opens on the announcement tab when at least one announcement
                    // exists, otherwise on rewards. Page 1 is announcements and page 2 is rewards,
                    // the same mapping OnPageChanged uses.
                    var mailType = HasGongGao ? EmailType.Announce : EmailType.Reward;
                    InitList(mailType);
                    pageTable.Check(HasGongGao ? 1 : 2);
                    LoadHint();
                    UpdateAllattachBtn();
                    UpdateAlldeleteBtn();
                    onFinished();
                }, "ui_win_mail_content");
            }, null);
        }

        /// <summary>
        /// Filters mails by comparing mailType with the enum's integer value and replaces the list
        /// contents.
        /// </summary>
        private void InitList(EmailType mailType)
        {
            currentMailType = mailType;
            mailList.UpdateList(mails.FindAll(mail => { return mail.mailType == (int)mailType; }));
        }

        protected override void DoShowUI()
        {
            mailList.Reposition();
        }

        /// <summary>
        /// Scans mails and stops at the first announcement. An empty list yields false.
        /// </summary>
        private bool HasGongGao
        {
            get
            {
                foreach (var mail in mails)
                {
                    if (mail.mailType == (int)EmailType.Announce)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This is the callback handed to the detail window. A mail whose status became
        /// Status_DontShow is removed and the current tab is rebuilt. The row, both bulk buttons,
        /// the outer callback passed in DoInitShow and the tab hints are then refreshed.
        /// </summary>
        private void UpdateValue(PlayerMailDetail mail)
        {
            if (mail.status == PlayerMailDetail.Status_DontShow)
            {
                mails.Remove(mail);
                InitList(currentMailType);
            }
            mailList.UpdateValue(mail);
            UpdateAllattachBtn();
            UpdateAlldeleteBtn();
            onUpdate();
            LoadHint();
        }

        #region 全部领取

        /// <summary>
        /// The claim-all button is first disabled, then enabled as soon as one mail is found that
        /// is not rewarded and has attachments. haveReward records the result for OnallAttachClick.
        /// </summary>
        private void UpdateAllattachBtn()
        {
            haveReward = false;
            ButtonHelper.SetButtonEnabledYellow(allattachBtn, haveReward, true);
            if (mails.Count > 0)
            {
                for (int i = 0; i < mails.Count; i++)
                {
                    if (mails[i].status != PlayerMailDetail.Status_Rewarded && mails[i].attachements.Count > 0)
                    {
                        haveReward = true;
                        ButtonHelper.SetButtonEnabledYellow(allattachBtn, haveReward, true);
                        break;
                    }
                }
            }
            
        }

        /// <summary>
        /// The delete-all button is enabled only when at least one mail has status Status_Rewarded.
        /// havemail records the result.
        /// </summary>
        private void UpdateAlldeleteBtn()
        {
            havemail = false;
            ButtonHelper.SetButtonEnabledOrange(alldeleteBtn, havemail, false);
            if (mails.Count > 0)
            {
                for (int i = 0; i < mails.Count; i++)
                {
                    if (mails[i].status == PlayerMailDetail.Status_Rewarded)
                    {
                        havemail = true;
                        ButtonHelper.SetButtonEnabledOrange(alldeleteBtn, havemail, true);
                        break;
                    }
                }
            }
            
        }

        /// <summary>
        /// Asks the server to mark the mail read, then refreshes its row. In the server callback,
        /// mails without attachments also refresh the delete-all button.
        /// </summary>
        private void OnRowClick(PlayerMailDetail mail)
        {
            SingletonBehaviour<HttpWrapper>.instance.readMail(mail.isPersonal, mail.id, () =>
            {
                mailList.UpdateValue(mail);//状态已经改为已读
                if (mail.attachements.Count == 0)
                {
                    UpdateAlldeleteBtn();
                }

                var action = new Action<PlayerMailDetail>(UpdateValue);
                LoadHint();
                // The object array [mail, UpdateValue] matches what maildetailUIManager.DoInitShow
                // reads at indexes 0 and 1.
                ShowWindow(gameObject, "ui_win_maildetail", new object[] { mail, action }, true, null);
            }, null);
        }

        private void OnCloseClick(GameObject sender)
        {
            SingletonBehaviour<UIController>.instance.ReturnBack(sender);
        }

        /// <summary>
        /// When nothing is claimable, a localized hint is floated instead of sending a request.
        /// </summary>
        private void OnallAttachClick(GameObject sender)
        {
            if (haveReward)
            {
                getRewardItems();
            }
            else
            {
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("mail_allattachdesp"), 2f, 0.5f);
            }
        }

        /// <summary>
        /// Holds the mails picked by the latest bulk claim or bulk delete. getItems reads it after
        /// the claim response to build the reward summary.
        /// </summary>
        List<PlayerMailDetail> tempmails = new List<PlayerMailDetail>();

        /// <summary>
        /// Each mail that is not rewarded and has attachments adds one MailReq with its id and
        /// personal flag to the request, and the mail itself goes into tempmails.
        /// </summary>
        private void getRewardItems()
        {
            if (tempmails.Count > 0)
            {
                tempmails.Clear();
            }

            AllMailReq allmailReq = new AllMailReq();
            for (int i = 0; i < mails.Count; i++)
            {
                if (mails[i].status != PlayerMailDetail.Status_Rewarded && mails[i].attachements.Count > 0)
                {
                    MailReq mailreq = new MailReq();
                    mailreq.isPersonal = mails[i].isPersonal;
                    mailreq.mailId = mails[i].id;
                    allmailReq.listReq.Add(mailreq);
                    tempmails.Add(mails[i]);
                }
            }

            var wrapper = SingletonBehaviour<HttpWrapper>.instance;
            var beforeGold = wrapper.PlayerInfo.gold;
            var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

            SingletonBehaviour<HttpWrapper>.instance.getAllMailItem(allmailReq, (List<MailResult> result) =>
            {
                // At most one expiry notice is shown, however many results report Status_expired.
                for (int i = 0; i < result.Count; i++)
                {
                    if (result[i].status == ClickMailAttachementResp.Status_expired)
                    {
                        SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("Mail_Expired"), 2f, 0.5f);
                        break;
                    }
                }

                ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, getItems(), allWuJiangNames, (o) =>
                {
                    viewObj = o;
                });
                var newGold = wrapper.PlayerInfo.gold;
                if (newGold > beforeGold)
                {
                    //有元宝变化
                }
                // Rebuilding from mails after the response reflects status changes on the mail
                // objects, since the list shows elements of mails.
                InitList(currentMailType);
                onUpdate();
                LoadHint();
                UpdateAllattachBtn();
                UpdateAlldeleteBtn();
            }, null);
        }

        /// <summary>
        /// Sums ItemNum per ItemId across all claimed mails. For example, one mail with (x,5) and
        /// another with (x,3) and (y,1) produce x:8 and y:1. Entries come out in the dictionary's
        /// enumeration order.
        /// </summary>
        private List<RewardItem> getItems()
        {
            Dictionary<String, int> rewardItems = new Dictionary<string, int>();

            List<RewardItem> items = new List<RewardItem>();
            for (int i = 0; i < tempmails.Count; i++)
            {
                foreach (var attachement in tempmails[i].attachements)
                {
                    if (rewardItems.ContainsKey(attachement.ItemId))
                    {
                        rewardItems[attachement.ItemId] = rewardItems[attachement.ItemId] + attachement.ItemNum;
                    }
                    else
                    {
                        rewardItems.Add(attachement.ItemId, attachement.ItemNum);
                    }
                }
            }
            foreach (KeyValuePair<string, int> kp in rewardItems)
            {
                items.Add(new RewardItem() { itemName = kp.Key, count = kp.Value });
            }
            return items;
        }

        private void OnalldeleteClick(GameObject sender)
        {
            doDeleteAllMail();
        }

        /// <summary>
        /// Picks every mail with status Status_Rewarded into the request and into tempmails, then
        /// sends a single delete call.
        /// </summary>
        private void doDeleteAllMail()
        {
            AllMailReq allmailReq = new AllMailReq();
            if (tempmails.Count > 0)
            {
                tempmails.Clear();
            }
            for (int i = 0; i < mails.Count; i++)
            {
                if (mails[i].status == PlayerMailDetail.Status_Rewarded)
                {
                    MailReq mailreq = new MailReq();
                    mailreq.isPersonal = mails[i].isPersonal;
                    mailreq.mailId = mails[i].id;
                    allmailReq.listReq.Add(mailreq);
                    tempmails.Add(mails[i]);
                }
            }
            SingletonBehaviour<HttpWrapper>.instance.deleteAllMail(allmailReq, (List<PlayerMailDetail> resp) =>
            {
                // Removes mails whose status is Status_DontShow one at a time and restarts the
                // scan after each removal, so the loop index never skips an element. The loop ends
                // when a full pass finds none or the list is empty.
                bool flag = true;
                while (flag)
                {
                    if (mails.Count == 0)
                    {
                        flag = false;
                    }
                    for (int i = 0; i < mails.Count; i++)
                    {
                        flag = false;
                        if (mails[i].status == PlayerMailDetail.Status_DontShow)
                        {
                            mails.Remove(mails[i]);
                            flag = true;
                            break;
                        }
                    }
                }
                UpdateAlldeleteBtn();
                InitList(currentMailType);
            }, null);
        }

        /// <summary>
        /// Tab index 1 shows announcements and any other index shows rewards.
        /// </summary>
        private void OnPageChanged(int index, GameObject target)
        {
            InitList(index == 1 ? EmailType.Announce : EmailType.Reward);
            mailList.Reposition();
        }
        #endregion

        #region
        /// <summary>
        /// A tab's hint is lit when any mail of that type is new, or is not rewarded and still has
        /// attachments. Both hints are cleared first, so they go off when nothing qualifies.
        /// </summary>
        private void LoadHint()
        {
            hintGongGao.SetActive(false);
            hintJiangLi.SetActive(false);
            foreach (PlayerMailDetail mail in mails)
            {
                if (mail.status == PlayerMailDetail.Status_New || (mail.status != PlayerMailDetail.Status_Rewarded && mail.attachements.Count > 0))
                {
                    if (mail.mailType == (int)EmailType.Announce)
                    {
                        hintGongGao.SetActive(true);
                    }
                    if (mail.mailType == (int)EmailType.Reward)
                    {
                        hintJiangLi.SetActive(true);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Each time the window is enabled, a click on the shadow background closes it.
        /// </summary>
        protected override void DoAfterEnable()
        {
            SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
        }
    }
}
