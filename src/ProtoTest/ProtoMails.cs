/*
 * Declares the protobuf-net message types exchanged for mail: the player's mail list, single mails
 * with their attachments, claim and claim-all responses, and the request wrapping mail ids for
 * bulk operations. The ProtoMember numbers are the wire tags, so changing one breaks compatibility
 * with the other side. The CopyFrom methods refresh existing objects in place when list sizes
 * match, which keeps references held elsewhere pointing at current data.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoTest
{
    [ProtoContract]
    public sealed class PlayerMailInfo
    {
        /// <summary>
        /// IsRequired makes each member always serialized, including default values.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public int dayTime;

        [ProtoMember(2, IsRequired = true)]
        public List<PlayerMailDetail> mails;

        public PlayerMailInfo()
        {
            mails = new List<PlayerMailDetail>();
        }

        /// <summary>
        /// When both lists have the same length, mails are paired by position and updated in place,
        /// not matched by id. For example, 3 local mails and 3 incoming are copied pairwise, while
        /// 3 local and 4 incoming rebuild the list with 4 new objects.
        /// </summary>
        public void CopyFrom(PlayerMailInfo info)
        {
            dayTime = info.dayTime;
            if (mails.Count == info.mails.Count)
            {
                for (int i = 0; i < mails.Count; i++)
                {
                    mails[i].CopyFrom(info.mails[i]);
                }
            }
            else
            {
                //邮件比较特殊，全部需要，删掉，新添加
                mails.Clear();
                for (int i = 0; i < info.mails.Count; i++)
                {
                    PlayerMailDetail newMail = new PlayerMailDetail();
                    newMail.CopyFrom(info.mails[i]);
                    mails.Add(newMail);
                }
            }

        }
    }

    /// <summary>
    /// A single mail. Status_New, Status_Read, Status_Rewarded and Status_DontShow are the values
    /// of status that the UI branches on, and READED is an alias of Status_Read.
    /// </summary>
    [ProtoContract]
    public sealed class PlayerMailDetail
    {
        //状态
        public const int Status_New = 0;
        public const int Status_Read = 1;
        public const int Status_Rewarded = 2;
        public const int Status_DontShow = 3;//客户端删除时需要将该状态至3，代表不显示
        public const int READED = Status_Read;
        //条件
        public const int MailCond_None = 0;
        public const int MailCond_PlayerLevel = 1;
        public const int MailCond_VipLevel = 2;


        [ProtoMember(1, IsRequired = true)]
        public long id;

        [ProtoMember(2, IsRequired = true)]
        public int mailType;//邮件的大类型

        [ProtoMember(3, IsRequired = true)]
        public int subType;//邮件的小类型

        [ProtoMember(4, IsRequired = true)]
        public bool isPersonal;//是个人邮件？服务器发过来的公告邮件为false

        [ProtoMember(5, IsRequired = true)]
        public int status;//邮件状态

        /// <summary>
        /// condType and condValue start at "no condition" and 0 when a mail is built locally.
        /// </summary>
        [ProtoMember(6, IsRequired = true)]
        public int condType = MailCond_None;//邮件生效条件类型

        [ProtoMember(7, IsRequired = true)]
        public int condValue = 0;//生效条件值

        [ProtoMember(8, IsRequired = true)]
        public string title;

        [ProtoMember(9, IsRequired = true)]
        public string abs;

        [ProtoMember(10, IsRequired = true)]
        public string content;

        [ProtoMember(11, IsRequired = true)]
        public string sender;

        [ProtoMember(12, IsRequired = true)]
        public List<Attachement> attachements;

        [ProtoMember(13, IsRequired = true)]
        public string sendTime;

        [ProtoMember(14, IsRequired = true)]
        public bool success;

        public PlayerMailDetail()
        {
            attachements = new List<Attachement>();
        }

        /// <summary>
        /// Copies every contract field except success. Attachments use the same scheme as the mail
        /// list: in place when the counts match, otherwise cleared and rebuilt with new objects.
        /// </summary>
        public void CopyFrom(PlayerMailDetail sou)
        {
            id = sou.id;
            mailType = sou.mailType;
            subType = sou.subType;
            isPersonal = sou.isPersonal;
            status = sou.status;
            condType = sou.condType;
            condValue = sou.condValue;
            title = sou.title;
            abs = sou.abs;
            content = sou.content;
            sender = sou.sender;
            if (attachements.Count == sou.attachements.Count)
            {
                for (int i = 0; i < attachements.Count; i++)
                {
                    attachements[i].CopyFrom(sou.attachements[i]);
                }
            }
            else
            {
                attachements.Clear();
                for (int i = 0; i < sou.attachements.Count; i++)
                {
                    Attachement newattachement = new Attachement();
                    newattachement.CopyFrom(sou.attachements[i]);
                    attachements.Add(newattachement);
                }
            }
            sendTime = sou.sendTime;
        }


    }

    /// <summary>
    /// A mail list response carrying the mails both directly in two lists and inside a
    /// PlayerMailInfo.
    /// </summary>
    [ProtoContract]
    public sealed class ListPlayerMail
    {
        [ProtoMember(1, IsRequired = true)]
        public List<PlayerMailDetail> listMail;
        [ProtoMember(2, IsRequired = true)]
        public bool success;
        [ProtoMember(3, IsRequired = true)]
        public PlayerMailInfo playerMailInfo;
        [ProtoMember(4, IsRequired = true)]
        public List<PlayerMailDetail> mails;
        public ListPlayerMail()
        {
            listMail = new List<PlayerMailDetail>();
            mails = new List<PlayerMailDetail>();
        }
    }


    /// <summary>
    /// One attached item as an id string and a count. The main window's getItems sums counts for
    /// equal ids.
    /// </summary>
    [ProtoContract]
    public sealed class Attachement
    {
        [ProtoMember(1, IsRequired = true)]
        public string ItemId;
        [ProtoMember(2, IsRequired = true)]
        public int ItemNum;

        public void CopyFrom(Attachement sou)
        {
            ItemId = sou.ItemId;
            ItemNum = sou.ItemNum;
        }
    }

    /// <summary>
    /// The claim status codes. mailmainUIManager also compares MailResult.status values against
    /// Status_expired.
    /// </summary>
    [ProtoContract]
    public sealed class ClickMailAttachementResp
    {
        public const int Status_Success = 0;
        public const int Status_Fail = 1;
        public const int Status_expired = 2; //已经过期,都当做新邮件领取

        //返回值
        [ProtoMember(1, IsRequired = true)]
        public MailResult mailResult;
        [ProtoMember(2, IsRequired = true)]
        public PlayerInfo playerInfo;
        [ProtoMember(3, IsRequired = true)]
        public List<WuJiangBase> infos;
        [ProtoMember(4, IsRequired = true)]
        public List<PackageItemInfo> packageItems;//手上有的道具信息
        [ProtoMember(5, IsRequired = true)]
        public bool success;
        [ProtoMember(6, IsRequired = true)]
        public PlayerMailInfo playerMailInfo;
        [ProtoMember(7, IsRequired = true)]
        public List<RewardItem> items;
        [ProtoMember(8, IsRequired = true)]
        public int time;


        public ClickMailAttachementResp()
        {
            infos = new List<WuJiangBase>();
            packageItems = new List<PackageItemInfo>();
            items = new List<RewardItem>();
        }
    }

    /// <summary>
    /// The per-mail outcome of a claim, with its status code, the mail and the items it granted.
    /// </summary>
    [ProtoContract]
    public sealed class MailResult
    {
        [ProtoMember(1, IsRequired = true)]
        public int status;//当前状态
        [ProtoMember(2, IsRequired = true)]
        public PlayerMailDetail mail;//如果之前的状态为已读，将可以领取的也传回来，方便直接领取。
        [ProtoMember(3, IsRequired = true)]
        public List<RewardItem> items = new List<RewardItem>();
    }

    /// <summary>
    /// The claim-all response. The main window's callback receives a list of MailResult.
    /// </summary>
    [ProtoContract]
    public sealed class GetAllMailItemResp
    {
        public const int Status_Success = 0;
        public const int Status_Fail = 1;
        public const int Status_expired = 2;


        [ProtoMember(1, IsRequired = true)]
        public List<MailResult> result;
        [ProtoMember(2, IsRequired = true)]
        public PlayerInfo playerInfo;
        [ProtoMember(3, IsRequired = true)]
        public List<WuJiangBase> infos;

        [ProtoMember(4, IsRequired = true)]
        public List<PackageItemInfo> packageItems;//手上有的道具信息
        [ProtoMember(5, IsRequired = true)]
        public bool success;
        [ProtoMember(6, IsRequired = true)]
        public PlayerMailInfo playerMailInfo;
        [ProtoMember(7, IsRequired = true)]
        public List<MailResult> results;
        public GetAllMailItemResp()
        {
            result = new List<MailResult>();
            results = new List<MailResult>();
            infos = new List<WuJiangBase>();
            packageItems = new List<PackageItemInfo>();
        }
    }

    //封装请求协议
    [ProtoContract]
    public sealed class MailReq
    {
        [ProtoMember(1, IsRequired = true)]
        public bool isPersonal;
        [ProtoMember(2, IsRequired = true)]
        public long mailId;
    }

    /// <summary>
    /// The bulk request body. The main window adds one MailReq per selected mail for claim-all and
    /// delete-all.
    /// </summary>
    [ProtoContract]
    public sealed class AllMailReq
    {
        [ProtoMember(1, IsRequired = true)]
        public List<MailReq> listReq;
        public AllMailReq()
        {
            listReq = new List<MailReq>();
        }
    }
}
