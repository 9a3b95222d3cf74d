/*
 * Configures a ListBase of mail details by naming the row prefab to instantiate and declaring
 * MailRowProp as the component type for each row.
 */
using LocalUtils;
using System;
using UnityEngine;
using ProtoTest;


namespace LocalUtils
{
    public sealed class MailList : ListBase<PlayerMailDetail>
    {
        protected override string PrefabName
        {
            get
            {
                return "ui_win_mail_content";
            }
        }

        protected override Type ItemType
        {
            get
            {
                return typeof(MailRowProp);
            }
        }
    }
}
