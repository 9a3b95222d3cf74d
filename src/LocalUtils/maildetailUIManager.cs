/*
 * Shows one mail in a popup window. The caller passes the mail and an update callback, and the
 * window fills in the title, sender and body, then builds one attachment row per attachment after
 * the attachment prefabs are cached. A single button either claims the attachments or deletes an
 * already rewarded mail. After either server call the mail object held in tempDetail is handed
 * back through onUpdate, so the caller can refresh its own list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoTest;

namespace LocalUtils
{
    public sealed class maildetailUIManager : UIManager
    {
        /// <summary>
        /// The cache group name under which the attachment prefabs are loaded in LoadDetail.
        /// </summary>
        private const string GROUP = "MAIN_MAIL_DETAIL";

        //控件
        public UILabel titleLabel;
        public UILabel detailLabel;
        public UILabel senderLabel;
        public UILabel attachementLabel;
        public UILabel status;

        public UIGrid attachGrid;
        public UIButton button;

        public UIScrollView scrollView;

        private PlayerMailDetail tempDetail;

        private Action<PlayerMailDetail> onUpdate;

        private GameObject viewObj;

        /// <summary>
        /// The container indexes must match the prefab: labels 0–4 are title, body, sender,
        /// attachment caption and button text. The scroll view comes from the first object in the
        /// GameObjectContainer.
        /// </summary>
        protected override void InitOther()
        {
            ShowWindowAni = true;
            BackWindowAni = true;
            ShowShadow = true;

            var labels = GetComponent<UILabelContainer>().labels;
            var grids = GetComponent<UIGridContainer>().grids;
            var buttons = GetComponent<UIButtonContainer>().buttons;
            titleLabel = labels[0];
            detailLabel = labels[1];
            senderLabel = labels[2];
            attachementLabel = labels[3];
            status = labels[4];

            attachGrid = grids[0];
            button = buttons[0];
            scrollView = GetComponent<GameObjectContainer>().pars[0].GetComponent<UIScrollView>();
        }

        private void OnCloseClick(GameObject sender)
        {
            SingletonBehaviour<UIController>.instance.ReturnBack(sender);
        }

        /// <summary>
        /// The arguments arrive as [mail, Action&lt;PlayerMailDetail&gt;], which is the array
        /// mailmainUIManager passes to ShowWindow. onFinished runs before the detail is loaded, so
        /// the window counts as shown while its content is still filling.
        /// </summary>
        protected override void DoInitShow(object[] objs, Action onFinished)
        {
            onUpdate = objs[1] as Action<PlayerMailDetail>;
            onFinished();
            LoadDetail(objs[0] as PlayerMailDetail);
        }

        protected override void DoShowUI()
        {
            base.DoShowUI();
            attachGrid.Reposition();
            attachGrid.ScrollView.ResetPosition();
        }

#region 加载信息
        /// <summary>
        /// tempDetail holds the mail that onAttachClick and getRewardItems act on afterwards, so it
        /// must be set before any button press.
        /// </summary>
        public void LoadDetail(PlayerMailDetail detail)
        {
            this.tempDetail = detail;
            titleLabel.text = detail.title;
            senderLabel.text = detail.sender;
            // The body is wrapped in a colour markup tag.
            detailLabel.text = string.Format("[ace3b9]{0}[-]", detail.content);
            // The body's child collider is resized to the label so the body stays draggable in the
            // scroll view. With a 400×200 label, the size is (400,200) and the centre is
            // (200,-100), so the box extends right and down from the label's origin.
            var col = detailLabel.GetComponentInChildren<BoxCollider>();
            col.size = new Vector3(detailLabel.width, detailLabel.height);
            col.center = new Vector3(detailLabel.width / 2f, -detailLabel.height / 2f);
            scrollView.ResetPosition();
            UpdateValue(detail);
            if (detail.attachements != null && detail.attachements.Count > 0)
            {
                // Existing rows are released from the last child to the first, so the removals do
                // not shift the indexes still to be visited.
                for (int i = attachGrid.transform.childCount - 1; i >= 0; i--)
                {
                    attachGrid.transform.GetChild(i).gameObject.Free();
                }

                List<string> prefabs = new List<string>();
                prefabs.Add("ui_win_mail_attachement");
                prefabs.Add("ui_win_receiveditemview");
                prefabs.Add("ui_item_receiveditem");

                // index is captured by the closure and gives each row a numbered name. For
                // example, the second attachment's object gets its prefab name with "1" appended.
                // The rows are created only after CacheAssets reports the three prefabs ready.
                int index = 0;
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, GROUP, null, () =>
                {
                    foreach (Attachement attach in detail.attachements)
                    {
                        GameObject obj = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_mail_attachement") as GameObject;
                        obj.name = obj.name + index;
                        obj.MakeRelation(attachGrid.gameObject);
                        obj.SetActive(true);
                        AttachementProp prop = obj.AddComponent<AttachementProp>();
                        prop.BindValue(attach);
                        index++;
                    }
                }, prefabs.ToArray());
            }
        }

        #endregion

        /// <summary>
        /// Sets up the single action button from the mail status. A deleted mail hides it, a
        /// rewarded mail turns it into delete, and any other status offers claiming.
        /// </summary>
        private void UpdateValue(PlayerMailDetail detail)
        {
            if (detail.status == PlayerMailDetail.Status_DontShow)
            { //已删除状态
                button.gameObject.SetActive(false);
            }
            else if (detail.status == PlayerMailDetail.Status_Rewarded)
            { //已领取状态，可以删除
                button.gameObject.SetActive(true);
                ButtonHelper.SetButtonEnabledOrange(button, true, false);
                status.text = Localization.instance.Get("MailAttach_delete");
            }
            else
            {
                button.gameObject.SetActive(true);
                ButtonHelper.SetButtonEnabledOrange(button, true, false);
                status.text = Localization.instance.Get("MailAttach_DoReward");
            }
        }

        /// <summary>
        /// This button handler branches on tempDetail.status. A rewarded mail is deleted on the
        /// server, the caller is notified and the window closes; the main window's handler drops
        /// the mail from its list when its status is Status_DontShow. A deleted mail does nothing.
        /// Anything else claims the attachments.
        /// </summary>
        public void onAttachClick(GameObject sender)
        {
            if (tempDetail.status == PlayerMailDetail.Status_Rewarded)
            { //从领取状态变成删除状态。
                SingletonBehaviour<HttpWrapper>.instance.deleteOneMail(tempDetail.isPersonal, tempDetail.id, (PlayerMailDetail resp) =>
                {
                    if (onUpdate != null)
                    {
                        onUpdate(tempDetail);
                    }
                    ReturnBack(sender);
                }, null);
            }
            else if (tempDetail.status == PlayerMailDetail.Status_DontShow)
            {
                return;
            }
            else
            {
                // The gold amount and the names list are captured before the request, so the
                // callback can compare against the values from before the claim.
                var wrapper = SingletonBehaviour<HttpWrapper>.instance;
                var beforeGold = wrapper.PlayerInfo.gold;
                var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

                //领取道具
                SingletonBehaviour<HttpWrapper>.instance.clickMailAttachement(tempDetail.isPersonal, tempDetail.id, (status) =>
                {
                    if (status == ClickMailAttachementResp.Status_expired)
                    {
                        SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("Mail_Expired"), 2f, 0.5f);
                    }

                    UpdateValue(tempDetail);//状态改变
                    // viewObj is passed in and then replaced by the callback's result, so repeated
                    // claims hand the same received-items view back to ShowReceivedItemView.
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, getRewardItems(), allWuJiangNames, (o) =>
                    {
                        viewObj = o;
                    } );
                    var newGold = wrapper.PlayerInfo.gold;
                    if (newGold > beforeGold)
                    {
                        //有元宝变化
                    }
                    if (onUpdate != null)
                    {
                        onUpdate(tempDetail);
                    }
                }, null);

            }
        }

        /// <summary>
        /// Maps each attachment one-to-one to a RewardItem without merging duplicates, so two
        /// attachments with the same ItemId show as two entries.
        /// </summary>
        private List<RewardItem> getRewardItems()
        {
            List<RewardItem> items = new List<RewardItem>();
            foreach (var attachement in tempDetail.attachements)
            {
                items.Add(new RewardItem() { itemName = attachement.ItemId, count = attachement.ItemNum });
            }
            return items;
        }

        /// <summary>
        /// Each time the window is enabled, a click on the shadow background closes it.
        /// </summary>
        protected override void DoAfterEnable()
        {
            SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
        }
    }
}
