/*
 * Binds one legion member to a list row: head sprite, name, localized role, level, login time, a
 * packet button with its count, and a battle icon whose sprite depends on hasBattleCount. Awake
 * takes widgets from container components by index and DoBindValue fills them. When the member has
 * packets, a coroutine bobs the packet icon up and down, and ShowRedPacket restarts that animation
 * for the bound value.
 */
using System.Collections;
using LocalUtils.Animations;
using UnityEngine;
using Utils = LocalUtils.Utils;

public sealed class LegionMemberItem : ListItemBase<LegionMember>
{
    private UISprite icon;
    private UISprite battleIcon;
    private UILabel nickName;
    private UILabel job;
    private UILabel level;
    private UILabel loginTime;

    private UILabel packetNum;
    private GameObject packetBtn;
    private GameObject packetIcon;

    public OnClickWrapper onPacket;

    private void Awake()
    {
        // The container indexes must match the prefab's order: clicks 0 to 2, sprites 0 to 1,
        // labels 0 to 4 and objects 0 to 1.
        var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClicks[0];
        onBtnClick = onClicks[1];
        onPacket = onClicks[2];

        var sps = GetComponent<UISpriteContainer>().sprites;
        icon = sps[0];
        battleIcon = sps[1];

        var labels = GetComponent<UILabelContainer>().labels;
        nickName = labels[0];
        job = labels[1];
        level = labels[2];
        loginTime = labels[3];
        packetNum = labels[4];

        var pars = GetComponent<GameObjectContainer>().pars;
        packetBtn = pars[0];
        packetIcon = pars[1];
    }

    protected override void DoBindValue(LegionMember val)
    {
        AtlasHelper.BindDropSprite(icon, val.headTexture, false);
        nickName.text = val.nickName;
        job.text = Localization.instance.Get("legionMemberType_" + val.memberType);
        level.text = StarHelper.LevelFormat(val.level);
        loginTime.text = val.loginTime;
        packetBtn.SetActive(val.packets.Count > 0);
        packetNum.text = val.packets.Count.ToString();
        // StopCoroutine with a name only stops coroutines started with the string overload, so
        // both calls use the name. Stopping first keeps repeated binds from stacking animations.
        StopCoroutine("ShowPacket");
        // Unity cannot start a coroutine on an inactive object, so a row bound while hidden needs
        // a later ShowRedPacket call to animate.
        if (gameObject.activeInHierarchy && val.packets.Count > 0)
            StartCoroutine("ShowPacket");

        // The action button is hidden on the local player's own row.
        onBtnClick.gameObject.SetActive(HttpWrapper.instance.PlayerInfo.playerId != val.playerId);
        if (val.hasBattleCount)
            battleIcon.spriteName = "ui_com_icon_qiecuo";
        else
            battleIcon.spriteName = "ui_com_icon_qiecuo2";
    }

	public void  ShowRedPacket()
	{
        StopCoroutine("ShowPacket");
        if (Value.packets.Count > 0)
            StartCoroutine("ShowPacket");
	}

    /// <summary>
    /// Each cycle moves the icon's local y from 15 to 22 over one second of real time and then
    /// back, passing the elapsed fraction d (0.5 half a second in) to MyTween.Linear. It runs while
    /// the icon is active in the hierarchy, and the inner loops end early when this component is
    /// disabled.
    /// </summary>
    private IEnumerator ShowPacket()
    {
        var time = 1f;
        var from = 15f;
        var to = 22f;
        while (packetIcon.activeInHierarchy)
        {
            var swingStart = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < swingStart + time && enabled)
            {
                var d = (Time.realtimeSinceStartup - swingStart) / time;
                var y = MyTween.Linear(from, to, d);
                packetIcon.transform.localPosition = new Vector3(0, y);
                yield return null;
            }

            swingStart = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < swingStart + time && enabled)
            {
                var d = (Time.realtimeSinceStartup - swingStart) / time;
                var y = MyTween.Linear(to, from, d);
                packetIcon.transform.localPosition = new Vector3(0, y);
                yield return null;
            }
            yield return null;
        }
        yield return null;
    }
}
