/*
 * Drives one slot for adding a wuJiang to an exploration. BindValue stores the slot index, the
 * name and a click callback. It then shows a locked, empty or filled look by comparing the
 * player's VipLevel with the slot's unlock VIP. Clicks report the stored index back through the
 * callback. UpdateCity moves the map marker to a city's position, or hides it for "done". PlayFx
 * restarts the add effect on unlocked empty slots.
 */
using System;
using UnityEngine;

public sealed class ExploreAddWuJiangProp : MonoBehaviour{
    public UISprite icon;
    public UISprite frame;
    public OnClickWrapper onClick;
    public UI3DFX addFx;
    public GameObject mapWuJiangObj;
    public GameObject lockedObj;
    public string wuJiangName;
    public bool isUnlock;
    private int index ;
    private Action<int> onAddWuJiangClick;

    void Awake() {
        var sprits = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var ui3dFxes = GetComponent<UI3DFxContainer>().ui3dFx;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        icon = sprits[0];
        frame = sprits[1];
        onClick = onClickWrappers[0];
        addFx = ui3dFxes[0];
        mapWuJiangObj = pars[0];
        lockedObj = pars[1];
    }

    /// <summary>
    /// The handler is wired by BindValue. It does nothing until a callback has been bound.
    /// </summary>
    void OnClickEvent(GameObject obj) {
        if (null != onAddWuJiangClick) {
            onAddWuJiangClick(index);
        }
    }

    /// <summary>
    /// "done" hides the marker. A null or empty name falls back to the localized "explorestartcity"
    /// text, which is used as the city key. Any other name moves the marker to its ExploreCityTbl
    /// position.
    /// </summary>
    public void UpdateCity(string cityName)
    {
        if (!string.IsNullOrEmpty(cityName) && cityName.Equals("done"))
        {
            mapWuJiangObj.SetActive(false);
        }
        else
        {
            if(string.IsNullOrEmpty(cityName))
                cityName = Localization.instance.Get("explorestartcity");

            if (!mapWuJiangObj.activeSelf)
                mapWuJiangObj.SetActive(true);

            mapWuJiangObj.transform.localPosition = ExploreCityTbl.getWuJiangPos(cityName); 
        }
    }

    /// <summary>
    /// The unlock check uses the index argument, not the stored slot index, but the emptiness check
    /// uses the stored wuJiangName. The effect plays only when the slot is unlocked, empty and not
    /// already playing.
    /// </summary>
    public void  PlayFx(int index) {
        int unlockVip = ExploreWuJiangCountTbl.getUnlockVip(index);
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel >= unlockVip && string.IsNullOrEmpty(wuJiangName) && !addFx.IsPlaying) {
                addFx.Play();
        }
    }

    public void BindValue(string wuJiangName, int index, int status, Action<int> clickEvent) {
        this.index = index;
        this.wuJiangName = wuJiangName;
        onClick.onClick = OnClickEvent;
        onAddWuJiangClick = clickEvent;
        int unlockVip = ExploreWuJiangCountTbl.getUnlockVip(index);
        // Equal levels unlock the slot. For example, VIP 2 against unlockVip 2 unlocks it, and VIP
        // 1 leaves it locked.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel >= unlockVip) {
            isUnlock = true;
            lockedObj.SetActive(false);
            if (!string.IsNullOrEmpty(wuJiangName)) {
                addFx.Stop();
                //显示武将头像
                BindIcon(wuJiangName);
                StarHelper.BindHeadFrame(frame, 0, true);
            }else {
                // MakePixelPerfect resizes the frame to the native size of the new sprite.
                frame.spriteName = "ui_com_touxiangnew_di";
                frame.MakePixelPerfect();
                if(!addFx.IsPlaying)
                    addFx.Play();
            }
        }else {
            addFx.Stop();
            isUnlock = false;
            lockedObj.SetActive(true);
            frame.spriteName = "ui_com_touxiangnew_di";
            frame.MakePixelPerfect();
        }
        // The marker is hidden at the end of every bind, so UpdateCity has to run after BindValue
        // to show it again.
        mapWuJiangObj.SetActive(false);
    }

    /// <summary>
    /// The marker's first child holds the avatar sprite. Its size is forced to 40 by 40 after the
    /// sprite is bound.
    /// </summary>
    void BindIcon(string wuJiangName) {
        var avatarIcon = mapWuJiangObj.transform.GetChild(0).GetComponent<UISprite>();
        AtlasHelper.BindDropSprite(icon, wuJiangName, true);
        AtlasHelper.BindDropSprite(avatarIcon, wuJiangName);

        avatarIcon.width = avatarIcon.height = 40;
    }

}
