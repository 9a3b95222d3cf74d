/*
 * Shows one exploration grade button. BindValue stores the grade and callback and fills the hour
 * text and logo from ExploreGradeTbl. It then compares the player's Level with the grade's unlock
 * level to show either the title or an unlock prompt with the needed level. Clicks pass the bound
 * grade to the callback.
 */
using System;

using UnityEngine;


public sealed class ExploreGradeItemProp : MonoBehaviour {
    public UILabel title;

    public UILabel desp;

    public UISprite icon;

    public OnClickWrapper onClick;

    public GameObject lockedObj;

    Action<int> onGradeClick;

    int grade;

    void Awake() {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        var pars = GetComponent<GameObjectContainer>().pars;

        title = labels[0];
        desp = labels[1];
        icon = sprites[0];
        onClick = onClickWrappers[0];
        lockedObj = pars[0];
    }

    /// <summary>
    /// Without a bound callback the click is ignored.
    /// </summary>
    void OnClickEvent(GameObject obj) {
        if (null != onGradeClick) {
            onGradeClick(grade);
        }
    }

    public void BindValue(int grade, Action<int> clickEvent) {
        onClick.onClick = OnClickEvent;
        onGradeClick = clickEvent;
        this.grade = grade;
        //显示小时数
        desp.text = string.Format(Localization.instance.Get("exploregradehour"), ExploreGradeTbl.getHour(grade));
        icon.spriteName = ExploreGradeTbl.getLogo(grade);
        // The icon is resized to the native size of its new sprite.
        icon.MakePixelPerfect();

        int needLevel = ExploreGradeTbl.getUnlockLevel(grade);
        // Equal levels unlock the grade. For example, with a need of 20, level 20 shows the title,
        // while level 19 shows the lock and the prompt formatted with 20.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= ExploreGradeTbl.getUnlockLevel(grade))
        {
            lockedObj.SetActive( false );
            title.text = ExploreGradeTbl.getTitle(grade);
        }
        else
        {
            lockedObj.SetActive( true );
            title.text = string.Format(Localization.instance.Get("exploregradeunlock"), needLevel);
        }
    }

}
