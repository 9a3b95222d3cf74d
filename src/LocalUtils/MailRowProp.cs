/*
 * Renders one row of the mail list. Awake pulls its labels, objects and click wrapper out of
 * container components by fixed index. DoBindValue then writes a mail's title, sender, time and
 * summary into them, and picks the status badge and delete marker from the mail's status and
 * attachments.
 */
using UnityEngine;
using ProtoTest;

namespace LocalUtils
{
    public sealed class MailRowProp : ListItemBase<PlayerMailDetail>
    {
        public UILabel titleLabel;
        public UILabel senderLabel;
        public GameObject statusIcon;
        public GameObject deleteIcon;
        public UILabel abs;
        public UILabel sendTime;

        /// <summary>
        /// The index order must match how the prefab's containers are filled: labels 0–3 are title,
        /// sender, summary and send time, and objects 0–1 are the status badge and the delete
        /// marker.
        /// </summary>
        void Awake()
        {
            var labels = GetComponent<UILabelContainer>().labels;
            var gos = GetComponent<GameObjectContainer>().pars;
            var clicks = GetComponent<OnClickContainer>().onClickWrappers;
            onDetailClick = clicks[0];
            titleLabel = labels[0];
            senderLabel = labels[1];
            statusIcon = gos[0];
            deleteIcon = gos[1];
            abs = labels[2];
            sendTime = labels[3];
        }

        protected override void DoBindValue(PlayerMailDetail mail)
        {
            titleLabel.text = mail.title;
            senderLabel.text = mail.sender;
            sendTime.text = mail.sendTime;
            // The summary falls back to the full body when abs is null or empty.
            if (string.IsNullOrEmpty(mail.abs))
            {
                abs.text = mail.content;
            }
            else
            {
                abs.text = mail.abs;
            }
            var icon = statusIcon.GetComponent<UISprite>();
            // A new mail gets one badge sprite, a read mail whose attachments are still unclaimed
            // gets another, and a rewarded mail gets a third and also shows the delete marker. Any
            // other case, such as a read mail with no attachments, hides both. MakePixelPerfect
            // resizes the sprite to its new image.
            if (mail.status == PlayerMailDetail.Status_New)
            {
                statusIcon.SetActive(true);
                icon.spriteName = "ui_com_ziti_newmail";
                icon.MakePixelPerfect();
                deleteIcon.SetActive(false);
            }
            else if (mail.status == PlayerMailDetail.Status_Read && mail.attachements.Count > 0)
            {
                statusIcon.SetActive(true);
                icon.spriteName = "ui_com_lingjiang1";
                icon.MakePixelPerfect();
                deleteIcon.SetActive(false);
            }
            else if (mail.status == PlayerMailDetail.Status_Rewarded)
            {
                statusIcon.SetActive(true);
                icon.spriteName = "ui_com_ziti_chakan";
                icon.MakePixelPerfect();
                deleteIcon.SetActive(true);
            }
            else
            {
                statusIcon.SetActive(false);
                deleteIcon.SetActive(false);
            }
        }
    }
}
