/*
 * Static guard checks that run before an action: each one reads player or system state from the
 * HttpWrapper singleton and returns true when the action may go ahead. On failure it shows a
 * localized message and returns false at once, without waiting for the player. The message is
 * either floating text through FloatView or an alert whose upgrade button opens third-party
 * payment or the pay window. The onUpdate callbacks are never invoked here; they are only passed
 * on as the single parameter of the buy or pay window that opens.
 */
using System;
using System.Collections.Generic;

public sealed class CheckStatusHelper
{
    /// <summary>
    /// Read once, when the class is first initialized, so it keeps whatever Localization.instance
    /// held at that point; CheckAddSilver and CheckRobPower read Localization.instance directly
    /// instead.
    /// </summary>
    private static readonly Localization loc = Localization.instance;

    /// <summary>
    /// Looked up again on every read, with no caching, so it reflects the current package data;
    /// callers treat a null result as having none of the item.
    /// </summary>
    public static PackageItemInfo saodangling
    {
        get
        {
            return SingletonBehaviour<HttpWrapper>.instance.GetPackageItem("item_xiaohao_saodangling");
        }
    }

    /// <summary>
    /// A missing item fails even when needCount is 0 or negative. Otherwise it is a plain
    /// comparison: with a count of 2, a needCount of 2 passes and 3 fails.
    /// </summary>
    public static bool CheckSaodanglingEnough(int needCount)
    {
        PackageItemInfo item = saodangling;
        if(item == null || (item.count < needCount))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// On a shortage the alert offers two actions: the button labelled by the sure key opens
    /// ui_win_buysaodangling, and the vipup button starts payment. The method returns false right
    /// after showing the alert, so the return value never reflects a later purchase.
    /// </summary>
    public static bool CheckSaodangling(Action onUpdate = null, int saodanglingCount = 1)
    {
        if(!CheckSaodanglingEnough(saodanglingCount))
        {
            string tip = loc.Get("saodanglingnotenough");
            SingletonBehaviour<AlertView>.instance.ShowAlertView(loc.Get("tip"), tip, loc.Get("sure"), delegate()
            {
                SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_buysaodangling", new object[] { onUpdate }, true, null);
            }, loc.Get("vipup"), delegate()
            {
                // Third-party payment takes the server and player details straight from
                // HttpWrapper; otherwise the in-game pay window opens with onUpdate as its
                // parameter.
                if(SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
                {
                    SingletonBehaviour<GenSDKHelper>.instance.pay(SingletonBehaviour<HttpWrapper>.instance.serverDbName, SingletonBehaviour<HttpWrapper>.instance.serverName, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId,
                        SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel);
                }
                else
                {
                    SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pay", new object[] { onUpdate }, true, null);
                }
            }, false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only a star count of 3 or more passes; any lower count shows the saodangthreestar message.
    /// </summary>
    public static bool CheckThreeStar(int star)
    {
        if(star < 3)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("saodangthreestar"), 2.0f, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Zero or negative counts fail, so 1 is the lowest passing value.
    /// </summary>
    public static bool CheckLeaveCount(int leaveCount)
    {
        if(leaveCount <= 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("leavecountnotenough"), 2.0f, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// maxBuyCount is the allowance for the player's current VIP tier. An allowance of zero means
    /// buying is closed at this tier, and the tip names the vip of the first buyCountList entry
    /// with a positive count, which relies on such an entry existing. Otherwise buyCount must stay
    /// below the allowance: with an allowance of 3, counts 0 to 2 pass and 3 or more fail.
    /// </summary>
    public static bool CheckPVEBuyCount(int buyCount, Action onUpdate)
    {
        int maxBuyCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.pveGuanQiaCount;
        if(maxBuyCount == 0)
        {
            int vip = SingletonBehaviour<HttpWrapper>.instance.SysInfo.buyCountList.Find((BuyCount b) =>
            {
                return b.pveGuanQiaCount > 0;
            }).vip;
            string tip = string.Format(loc.Get("buycountnotopen"), loc.Get("ZhuXian"), vip);
            ShowVip(tip, onUpdate);
            return false;
        }
        else
        {
            if(buyCount >= maxBuyCount)
            {
                ShowVip(loc.Get("buycountnotenough"), onUpdate);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same rule as CheckPVEBuyCount, applied to liezhuanGuanQiaCount and labelled with the
    /// LieZhuan text.
    /// </summary>
    public static bool CheckLieZhuanBuyCount(int buyCount, Action onUpdate)
    {
        int maxBuyCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.liezhuanGuanQiaCount;
        if(maxBuyCount == 0)
        {
            int vip = SingletonBehaviour<HttpWrapper>.instance.SysInfo.buyCountList.Find((BuyCount b) =>
            {
                return b.liezhuanGuanQiaCount > 0;
            }).vip;
            string tip = string.Format(loc.Get("buycountnotopen"), loc.Get("LieZhuan"), vip);
            ShowVip(tip, onUpdate);
            return false;
        }
        else
        {
            if(buyCount >= maxBuyCount)
            {
                ShowVip(loc.Get("buycountnotenough"), onUpdate);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same rule applied to pvpCount, but the over-limit message has its own key.
    /// </summary>
    public static bool CheckPVPBuyCount(int buyCount, Action onUpdate)
    {
        int maxBuyCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.pvpCount;
        if(maxBuyCount == 0)
        {
            int vip = SingletonBehaviour<HttpWrapper>.instance.SysInfo.buyCountList.Find((BuyCount b) =>
            {
                return b.pvpCount > 0;
            }).vip;
            string tip = string.Format(loc.Get("buycountnotopen"), loc.Get("LeiTai"), vip);
            ShowVip(tip, onUpdate);
            return false;
        }
        else
        {
            if(buyCount >= maxBuyCount)
            {
                ShowVip(loc.Get("buypvpcountnotenough"), onUpdate);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same rule applied to wangZheCount, with its own over-limit key.
    /// </summary>
    public static bool CheckWangZheBuyCount(int buyCount, Action onUpdate)
    {
        int maxBuyCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.wangZheCount;
        if(maxBuyCount == 0)
        {
            int vip = SingletonBehaviour<HttpWrapper>.instance.SysInfo.buyCountList.Find((BuyCount b) =>
            {
                return b.wangZheCount > 0;
            }).vip;
            string tip = string.Format(loc.Get("buycountnotopen"), loc.Get("WangZhe"), vip);
            ShowVip(tip, onUpdate);
            return false;
        }
        else
        {
            if(buyCount >= maxBuyCount)
            {
                ShowVip(loc.Get("buywangzhecountnotenough"), onUpdate);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The required level comes from system data; a player whose VIP level equals it passes.
    /// </summary>
    public static bool CheckSaoDangVIP(Action onUpdate)
    {
        int vip = SingletonBehaviour<HttpWrapper>.instance.SysInfo.saodangVIPLevel;
        if(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel < vip)
        {
            string tip = string.Format(loc.Get("saodangvip"), vip);
            ShowVip(tip, onUpdate);
            return false;
        }
        return true;
    }

    public static bool CheckExploreVIP(Action onUpdate, int needVip)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel < needVip)
        {
            string tip = string.Format(loc.Get("explorevip"), needVip);
            ShowVip(tip, onUpdate);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Like CheckExploreVIP, but with another message key and no callback, so the pay window
    /// receives null as its parameter.
    /// </summary>
    public static bool CheckExploreVisitVIP(int needVip)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel < needVip)
        {
            string tip = string.Format(loc.Get("explorevisitvip"), needVip);
            ShowVip(tip, null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fails only when wuJiangs is empty; the entries are not inspected, so blank names still
    /// count.
    /// </summary>
    public static bool CheckFormationWuJiang(Formation formation)
    {
        if(formation.wuJiangs.Count == 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("chooseformationwujiang"), 2.0f, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes as soon as one entry is non-null and non-empty, so [null, "", "a"] passes while
    /// [null, ""] or an empty list fails.
    /// </summary>
    public static bool CheckFormationWuJiang(List<string> wuJiangs)
    {
        foreach(string wujiang in wuJiangs)
        {
            if(!string.IsNullOrEmpty(wujiang))
            {
                return true;
            }
        }
        SingletonBehaviour<FloatView>.instance.Show(loc.Get("chooseformationwujiang"), 2.0f, 0.5f);
        return false;
    }

    /// <summary>
    /// Two gates run in order, player level first and then progress by level id, and only the first
    /// gate that fails shows its message.
    /// </summary>
    public static bool CheckAddSilver()
    {
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        if(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sys.cashcowLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("cashcowUnlock"), sys.cashcowLevel), 2.0f, 0.5f);
            return false;
        }
        if(SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId < sys.cashcowLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("cashcowUnlockLevelId"), LevelTitle(sys.cashcowLevelId)), 2.0f, 0.5f);
            return false;
        }
        return true;
    }

    public static bool CheckRobPower(int robPower)
    {
        if(robPower <= 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("hubaorobpowernotenough"), 2.0f, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The cancel button has no action, and the vipup button runs the same payment branch as
    /// CheckSaodangling. This alert goes through the UIController's uiManager, while
    /// CheckSaodangling uses AlertView.
    /// </summary>
    public static void ShowVip(string tip, Action onUpdate)
    {
        SingletonBehaviour<UIController>.instance.uiManager.ShowAlertView(loc.Get("tip"), tip, loc.Get("cancel"), null, loc.Get("vipup"), delegate()
        {
            if(SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
            {
                SingletonBehaviour<GenSDKHelper>.instance.pay(SingletonBehaviour<HttpWrapper>.instance.serverDbName, SingletonBehaviour<HttpWrapper>.instance.serverName, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId,
                    SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel);
            }
            else
            {
                SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pay", new object[] { onUpdate }, true, null);
            }
        }, false);
    }

    /// <summary>
    /// Level ids are 1-based with ten small levels per chapter. For levelId 23, preLevelId is 22,
    /// which gives chapter 3 and small level 3; levelId 10 gives chapter 1 and small level 10.
    /// Spaces in the chapter title become hyphens before the two titles are joined with a hyphen.
    /// </summary>
    public static string LevelTitle(int levelId)
    {
        int preLevelId = levelId - 1;
        int guanIndex = preLevelId / 10 + 1;
        int xiaoguanIndex = preLevelId % 10 + 1;
        string daguan = ResTableFullNameWrapper.GetItem("pve_daguan", PVEHelper.GetDaGuanKey(guanIndex), "title");
        string xiagoguan = ResTableFullNameWrapper.GetItem("pve_xiaoguan", PVEHelper.GetXiaoGuanKey(guanIndex, xiaoguanIndex), "title");
        return string.Format("{0}-{1}", daguan.Replace(' ', '-'), xiagoguan);
    }
}
