// Stand-in for the game's server: the player's mailbox (a welcome mail with gold attached).
using System.Collections.Generic;
using System.Linq;
using ProtoTest;

public sealed partial class GameServer
{
	static PlayerMailDetail WelcomeMail()
	{
		var mail = Fill(new PlayerMailDetail { id = 1, mailType = (int)EmailType.Reward, isPersonal = true, status = PlayerMailDetail.Status_New, title = "Welcome", abs = "Welcome", content = "Welcome", sender = "GM" });
		mail.attachements.Add(new Attachement { ItemId = "item_gold", ItemNum = 50 });
		return mail;
	}

	PlayerMailInfo MailsOf(Player me)
	{
		var info = Fill(new PlayerMailInfo());
		info.mails.AddRange(me.mails);
		return info;
	}

	PlayerMailDetail MailOf(Player me, MailReq req)
	{
		PlayerMailDetail mail = me.mails.FirstOrDefault(m => m.id == req.mailId && m.isPersonal == req.isPersonal);
		if (mail == null)
			Reject("NoMail");
		return mail;
	}

	List<RewardItem> TakeAttachements(Player me, PlayerMailDetail mail)
	{
		var items = new List<RewardItem>();
		if (mail.status == PlayerMailDetail.Status_Rewarded)
			return items;
		foreach (var a in mail.attachements)
		{
			if (a.ItemId == "item_gold")
				me.info.gold += a.ItemNum;
			else if (a.ItemId == "item_silver")
				me.info.silver += a.ItemNum;
			else if (a.ItemId == "item_power")
				me.info.power += a.ItemNum;
			items.Add(new RewardItem { itemName = a.ItemId, count = a.ItemNum });
		}
		mail.status = PlayerMailDetail.Status_Rewarded;
		return items;
	}

	[Cmd("RefreshMail")]
	PlayerMailInfo RefreshMail(ServerAccept req)
	{
		return MailsOf(Me);
	}

	[Cmd("readMail")]
	PlayerMailDetail ReadMail(MailReq req)
	{
		PlayerMailDetail mail = MailOf(Me, req);
		if (mail.status == PlayerMailDetail.Status_New)
			mail.status = PlayerMailDetail.Status_Read;
		mail.success = true;
		return mail;
	}

	[Cmd("clickMailAttachement")]
	ClickMailAttachementResp TakeMail(MailReq req)
	{
		Player me = Me;
		PlayerMailDetail mail = MailOf(me, req);
		if (mail.status == PlayerMailDetail.Status_Rewarded)
		{
			var refused = Rejected<ClickMailAttachementResp>("MailRewarded");
			refused.mailResult.status = ClickMailAttachementResp.Status_Fail;
			return refused;
		}
		var resp = Fill(new ClickMailAttachementResp { success = true, playerInfo = me.info });
		resp.items.AddRange(TakeAttachements(me, mail));
		resp.mailResult = new MailResult { status = ClickMailAttachementResp.Status_Success, mail = mail };
		resp.playerMailInfo = MailsOf(me);
		return resp;
	}

	[Cmd("getAllMailAttachement")]
	GetAllMailItemResp TakeAllMail(AllMailReq req)
	{
		Player me = Me;
		var resp = Fill(new GetAllMailItemResp { success = true, playerInfo = me.info });
		foreach (var r in req.listReq)
		{
			PlayerMailDetail mail = MailOf(me, r);
			TakeAttachements(me, mail);
			resp.result.Add(new MailResult { status = GetAllMailItemResp.Status_Success, mail = mail });
		}
		resp.playerMailInfo = MailsOf(me);
		return resp;
	}

	[Cmd("deleteMail")]
	PlayerMailDetail DeleteMail(MailReq req)
	{
		Player me = Me;
		PlayerMailDetail mail = MailOf(me, req);
		me.mails.Remove(mail);
		mail.status = PlayerMailDetail.Status_DontShow;
		mail.success = true;
		return mail;
	}

	[Cmd("deleteAllMail")]
	ListPlayerMail DeleteAllMail(AllMailReq req)
	{
		Player me = Me;
		var resp = Fill(new ListPlayerMail { success = true });
		foreach (var r in req.listReq)
		{
			PlayerMailDetail mail = MailOf(me, r);
			me.mails.Remove(mail);
			mail.status = PlayerMailDetail.Status_DontShow;
			resp.mails.Add(mail);
		}
		resp.listMail.AddRange(resp.mails);
		resp.playerMailInfo = MailsOf(me);
		return resp;
	}
}
