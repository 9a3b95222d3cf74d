/*
 * Popup for one legion member's details that lets the viewer appoint, demote, dismiss or leave,
 * depending on the viewer's duty and the target's type. DoInitShow unpacks the member, the
 * viewer's duty, the legion id and three callbacks; BindValue then fills the labels and BindBtn
 * picks which buttons are visible. Each action first asks for confirmation with ShowAlertView,
 * then sends a request through HttpWrapper. Depending on the reply status, it closes the window
 * and reports through doUpdate, doUpdateDuty or doDelete, or it shows a warning. The member object
 * is changed in place by CopyFrom before it is reported.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class legionmemberdetailUIManager : UIManager
{
	private UISprite icon;
	private UILabel nickName;
	private UILabel job;
	private UILabel level;
	private UILabel loginTime;
	private UILabel todayDonate;
	private UILabel weekDonate;
	
	private GameObject cheifBtn;
	private GameObject subCheifBtn;
	private GameObject dimissBtn;
	private GameObject quitBtn;
	private GameObject sureBtn;
	private GameObject soldierBtn;

	protected override void InitOther()
	{
		// Widgets are taken from the container lists by index, so the prefab's list order must
		// match these assignments (sprite 0, labels 0 to 5, objects 0 to 5); a shorter list throws
		// here.
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		icon = sprites[0];
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		nickName = labels[0];
		job = labels[1];
		level = labels[2];
		loginTime = labels[3];
		todayDonate = labels[4];
		weekDonate = labels[5];
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		cheifBtn = pars[0];
		subCheifBtn = pars[1];
		dimissBtn = pars[2];
		quitBtn = pars[3];
		sureBtn = pars[4];
		soldierBtn = pars[5];
		// Enables the base manager's shadow backdrop and window animation for this popup.
		ShowShadow = true;	
        ShowWindowAni = true;	
	}

	protected override string groupName
	{
		get { return "legionmemberdetail"; }
	}

	protected override void DoAfterEnable()
	{
		// A click on the shadow backdrop closes the window the same way the close button does.
		Shadow.instance.BindBackgroundClickAction(OnCloseClick);
	}

    /// <summary>
    /// Same reference the caller put in pars[0], so CopyFrom into it is seen by anyone holding that
    /// object.
    /// </summary>
    private LegionMember member;
    /// <summary>
    /// The viewer's own duty, compared against "Chief" and "SubChief" in BindBtn; it is not the
    /// target's type.
    /// </summary>
    private string duty;
    private int armyId;
    /// <summary>
    /// Caller hooks: doUpdate receives the refreshed member, doUpdateDuty the new member type
    /// string, and doDelete the member to drop.
    /// </summary>
    private System.Action<LegionMember> doUpdate;
    private System.Action<string> doUpdateDuty;
    private System.Action<LegionMember> doDelete;
    /// <summary>
    /// True when the viewer is the legion's only member; it lets a chief see the quit button on
    /// their own record.
    /// </summary>
    bool onlySelf;
    /// <summary>
    /// pars must hold, in order, LegionMember, string duty, int legion id, three callbacks and a
    /// bool; a wrong type or a short array throws on the cast. onFinished runs synchronously after
    /// binding.
    /// </summary>
    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        member = (LegionMember)pars[0];
        duty = (string)pars[1];
        armyId = (int)pars[2];
        doUpdate = (System.Action<LegionMember>)pars[3];
        doUpdateDuty = (System.Action<string>)pars[4];
        doDelete = (System.Action<LegionMember>)pars[5];
        //如果只有一个人，那就是可以退出军团
        onlySelf = (bool)pars[6];

        //初始化人物数据信息
        BindValue();

        //初始化按钮状态
        BindBtn();
        if (onFinished != null)
        {
            onFinished();
        }
    }

    private void BindValue()
    {
        Localization loc = Localization.instance;
        AtlasHelper.BindDropSprite(icon, member.headTexture, true);
        nickName.text = member.nickName;
        // The job label key is built from the member type; for example, type SubChief looks up
        // legionMemberType_SubChief.
        job.text = loc.Get("legionMemberType_"+member.memberType);
        level.text = StarHelper.LevelFormat(member.level);
        // The legionLoginTime template receives member.loginTime as its first placeholder.
        loginTime.text = string.Format(loc.Get("legionLoginTime"), member.loginTime);
        todayDonate.text = member.todayDonate.ToString();
        weekDonate.text = member.weekDonate.ToString();
    }

    private void BindBtn()
    {
        // On the viewer's own record every management button is hidden. A chief with other members
        // sees only the confirm button, while a lone chief or a non-chief sees quit.
        if (HttpWrapper.instance.PlayerInfo.playerId == member.playerId)
        {
            cheifBtn.SetActive(false);
            subCheifBtn.SetActive(false);
            dimissBtn.SetActive(false);
            soldierBtn.SetActive(false);
            if(duty == "Chief")
            {
                if(onlySelf)
                {
                    quitBtn.SetActive(true);
                    sureBtn.SetActive(false);
                }
                else
                {
                    quitBtn.SetActive(false);
                    sureBtn.SetActive(true) ;
                }
            }
            else
            {
                quitBtn.SetActive(true);
                sureBtn.SetActive(false);
            }
            
        }
        else
        {
            quitBtn.SetActive(false);
            // A chief viewing someone else gets transfer and dismiss, plus demote for a SubChief
            // target or promote for anyone else.
            if (duty == "Chief")
            {
                sureBtn.SetActive(false);

                cheifBtn.SetActive(true);
                dimissBtn.SetActive(true);
                if (member.memberType == "SubChief")
                {
                    subCheifBtn.SetActive(false);
                    soldierBtn.SetActive(true);
                }
                else
                {
                    subCheifBtn.SetActive(true);
                    soldierBtn.SetActive(false);
                }
            }
            else
            {
                cheifBtn.SetActive(false);
                subCheifBtn.SetActive(false);
                soldierBtn.SetActive(false);
                // A SubChief may dismiss only Soldier targets; every other viewer gets only the
                // confirm button.
                if (duty == "SubChief")
                {
                    //如果身份是副总理，点击的是普通成员就能踢出去
                    if(member.memberType == "Soldier")
                    {
                        // In this branch dismiss is the only visible action button, so it is
                        // placed at its parent's origin; no other branch resets this position.
                        dimissBtn.transform.localPosition = new Vector3(0f, 0f, 0f);
                        dimissBtn.SetActive(true);
                        sureBtn.SetActive(false);
                    }
                    else
                    {
                        dimissBtn.SetActive(false);
                        sureBtn.SetActive(true);
                    }
                }
                else
                {
                    dimissBtn.SetActive(false);
                    sureBtn.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// The duty parameter is the role to grant, and inside this method it hides the field of the
    /// same name. The key is a localized confirmation template that gets the member's nickname. The
    /// request is only sent if the user confirms.
    /// </summary>
    private void Appoint(string duty, string key)
    {
        Localization loc = Localization.instance;

        ShowAlertView(loc.Get("tip"), string.Format(loc.Get(key), member.nickName), loc.Get("cancel"), null, loc.Get("sure"), () =>
        {
            AppointReq req = new AppointReq();
            req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
            req.armyId = armyId;
            req.memberId = member.playerId;
            req.duty = duty;
            HttpWrapper.instance.HttpRequest<AppointReq, AppointResp>("Appoint", req, (resp) =>
            {
                if (resp.status == AppointStatus.status_Success)
                {
                    //如果更换总理成功
                    if (duty == "Chief")
                    {
                        ShowWarning(loc.Get("tip"), loc.Get("ChangeCheifSuccess"), loc.Get("sure"), () =>
                        {
                            //无论现实成功与否，都退出该对话框
                            ReturnBack(this.gameObject, 2);
                        }, false);
                    }
                    else
                    {
                        // For other roles the window closes first, then the server's member is
                        // copied into the shared object and reported together with its new type.
                        ReturnBack(this.gameObject, () =>
                        {
                            //否则更新member数据
                            member.CopyFrom(resp.member);
                            doUpdate(member);
                            doUpdateDuty(resp.memberType);
                        });
                    }


                }
                //该职位人数已达上限
                else if (resp.status == AppointStatus.status_MaxCount)
                {
                    ShowWarning(loc.Get("tip"), loc.Get("AppointStatus_" + resp.status), loc.Get("sure"), () =>
                    {
                        // The reply's member is copied only when the server sent one.
                        if (resp.member != null)
                        {
                            member.CopyFrom(resp.member);
                            doUpdate(member);
                        }
                    }, false);
                }
                //玩家已经退出军团
                else if (resp.status == AppointStatus.status_NoSuchMember)
                {
                    // The text comes from the fixed key AppointStatus_1, and confirming only calls
                    // doDelete; this handler calls no ReturnBack.
                    ShowWarning(loc.Get("tip"), loc.Get("AppointStatus_1"), loc.Get("sure"), () =>
                    {
                        doDelete(member);
                    }, false);
                }
                else
                {
                    // Any other status shows AppointStatus_<code> and then calls ReturnBack with
                    // 2.
                    ShowWarning(loc.Get("tip"), loc.Get("AppointStatus_" + resp.status), loc.Get("sure"), () =>
                    {
                        ReturnBack(this.gameObject, 2);
                    }, false);
                }
            }, null);
        }, false);
    }

    private void OnCheifBtnClick(GameObject sender)
    {
        // Transfers leadership using the ChangeCheif confirmation text.
        Appoint("Chief", "ChangeCheif");
    }


    private void OnSubCheifBtnClick(GameObject sender)
    {
        // Promotes the target to SubChief using the setSubCheif confirmation text.
        Appoint("SubChief", "setSubCheif");
    }

    /// <summary>
    /// Demotes a sub-chief after confirmation. Success closes the window and then refreshes the
    /// member through doUpdate only; doUpdateDuty is not called on this path.
    /// </summary>
    private void OnSoldierBtnClick(GameObject sender)
    {
        Localization loc = Localization.instance;

        ShowAlertView(loc.Get("tip"), string.Format(loc.Get("cancelSubCheif"), member.nickName), loc.Get("cancel"), null, loc.Get("sure"), () =>
        {
            DemoteReq req = new DemoteReq();
            req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
            req.armyId = armyId;
            req.memberId = member.playerId;
            HttpWrapper.instance.HttpRequest<DemoteReq, DemoteResp>("Demote", req, (resp) =>
            {
                if (resp.status == DemoteStatus.status_Success)
                {
                    ReturnBack(this.gameObject, () =>
                    {
                        //成功后要更新个人信息
                        member.CopyFrom(resp.member);
                        doUpdate(member);
                    });

                }
                else if (resp.status == DemoteStatus.status_TargetIsNotSubChief)
                {
                    // Warns with DemoteStatus_3, then still refreshes the member from the reply
                    // without closing the window.
                    ShowWarning(loc.Get("tip"), loc.Get("DemoteStatus_" + resp.status), loc.Get("sure"), () =>
                    {
                        member.CopyFrom(resp.member);
                        doUpdate(member);
                    }, false);
                }
                else
                {
                    // Any other status warns and then calls ReturnBack with 2.
                    ShowWarning(loc.Get("tip"), loc.Get("DemoteStatus_" + resp.status), loc.Get("sure"), () =>
                    {
                        ReturnBack(this.gameObject, 2);
                    }, false);
                }
            }, null);
        }, false);
    }

    /// <summary>
    /// Dismisses the target after confirmation. Warning texts use the key prefix DismissStatus_
    /// followed by the numeric status.
    /// </summary>
    private void OnDimissBtnClick(GameObject sender)
    {
        Localization loc = Localization.instance;

        ShowAlertView(loc.Get("tip"), string.Format(loc.Get("dimissLegion"), member.nickName), loc.Get("cancel"), null, loc.Get("sure"), () =>
        {
            DimissReq req = new DimissReq();
            req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
            req.armyId = armyId;
            req.memberId = member.playerId;
            HttpWrapper.instance.HttpRequest<DimissReq, DimissResp>("Dimiss", req, (resp) =>
            {

                if (resp.status == DimissStatus.status_Success)
                {
                    // After the window closes, the caller removes the member from its list.
                    ReturnBack(this.gameObject, () =>
                    {
                        doDelete(member);
                    });
                }
                else if (resp.status == DimissStatus.status_TargetNotInTheArmy)
                {
                    ShowWarning(loc.Get("tip"), loc.Get("DismissStatus_" + resp.status), loc.Get("sure"), () =>
                    {
                        // The target already being gone is treated like success: the window closes
                        // and the member is removed.
                        ReturnBack(this.gameObject, () =>
                        {
                            doDelete(member);
                        });
                    }, false);
                }
                else if (resp.status == DimissStatus.status_CanNotDismissTarget)
                {
                    // An undismissable target only gets a warning; no callback runs and the window
                    // stays open.
                    ShowWarning(loc.Get("tip"), loc.Get("DismissStatus_" + resp.status), loc.Get("sure"), null, false);
                }
				else
				{
					ShowWarning(loc.Get("tip"), loc.Get("DismissStatus_" + resp.status), loc.Get("sure"), () =>
                    {
                        ReturnBack(this.gameObject, 2);
                    }, false);
				}
            }, null);
        }, false);
    }

    /// <summary>
    /// Leaves the legion after confirmation. Every reply status, success included, shows
    /// QuitStatus_&lt;code&gt; and then calls ReturnBack with 2; no member callback is invoked.
    /// </summary>
    private void OnQuitBtnClick(GameObject sender)
    {
        Localization loc = Localization.instance;

        ShowAlertView(loc.Get("tip"), string.Format(loc.Get("quitLegion"), member.nickName), loc.Get("cancel"), null, loc.Get("sure"), () =>
        {
            QuitReq req = new QuitReq();
            req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
            req.armyId = armyId;
            HttpWrapper.instance.HttpRequest<QuitReq, QuitResp>("quitLegion", req, (resp) =>
            {
                ShowWarning(loc.Get("tip"), loc.Get("QuitStatus_" + resp.status), loc.Get("sure"), () =>
                {
                    ReturnBack(this.gameObject, 2);
                }, false);
            }, null);
        }, false);
    }

    private void OnSureBtnClick(GameObject sender)
    {
        // Closes the window without sending anything.
        ReturnBack(gameObject);
    }

    private void OnCloseClick(GameObject sender)
    {
        // Backdrop and close button share this plain close.
        ReturnBack(gameObject);
    }

}
