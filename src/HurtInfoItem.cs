/*
 * Shows one damage record row: the unit's head icon, frame, talent, stars and level, a damage
 * number, and a bar filled against MaxHurt, with a mirrored layout for the enemy side. The owning
 * list sets IsEnemy and MaxHurt before binding. DoBindValue then draws the final value at once,
 * and StartMove later replays it as a one-second count-up from zero.
 */
using System.Collections;
using System.Collections.Generic;
using LocalUtils.Animations;
using UnityEngine;

public sealed class HurtInfoItem : ListItemBase<HurtRecordItem>
{
    /// <summary>
    /// Chooses the mirrored layout in DoBindValue, so it must be set before binding.
    /// </summary>
    public bool IsEnemy { get; set; }
    /// <summary>
    /// Denominator for the bar fill: the bar shows damage divided by this.
    /// </summary>
    public int MaxHurt { get; set; }

    public UISprite icon;
    public UISprite headFrame;
    public UISprite talent;
    public UISprite sliderIcon;

    public UILabel hurt;
    public UILabel level;
    public GameObject starRoot;
    public UISlider slider;
    public GameObject headObj;

    private void Awake()
    {
        // References come from container components by index, so each index must match the slot
        // order on the prefab; reordering there binds the wrong widget.
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        var pars = GetComponent<GameObjectContainer>().pars;
        var sliders = GetComponent<UISliderContainer>().sliders;
        onDetailClick = onClicks[0];
        icon = sprites[0];
        headFrame = sprites[1];
        talent = sprites[2];
        sliderIcon = sprites[3];

        hurt = labels[0];
        level = labels[1];
        starRoot = pars[0];
        slider = sliders[0];
        headObj = pars[1];
    }

    public void StartMove()
    {
        // Targets the bound record's damage, so call this only after a value has been bound.
        StartCoroutine(StartMove(Value.hurt));
    }

    private IEnumerator StartMove(long finalCount)
    {
        // Clearing here blanks the row during the delay and also makes valueStr below "0", so the
        // count always starts from zero.
        hurt.text = string.Empty;
        slider.value = 0;
        //这里增加动画之间的间隔时间
        yield return new WaitForSeconds(0.2f);
        // Timing uses realtimeSinceStartup, so the one-second count ignores Time.timeScale, while
        // the delay above uses scaled time.
        var realtime = Time.realtimeSinceStartup;
        float duration = 1f;
        string valueStr = !(string.IsNullOrEmpty(hurt.text)) ? hurt.text : "0";
        long _baseCount = long.Parse(valueStr);
        while (Time.realtimeSinceStartup - realtime < duration)
        {
            var t = (Time.realtimeSinceStartup - realtime) / duration;
            // Example: halfway through, with finalCount 1000 and MaxHurt 2000, a linear tween
            // gives about 500, shown as "500" with the bar at 0.25.
            var count = MyTween.Linear(_baseCount, finalCount, Mathf.Clamp01(t));
            // Keeps the shown value from dropping below the start value.
            if ((float)count < _baseCount)
                count = _baseCount;
            hurt.text = ((long)count).ToString();
            slider.value = (float)count / MaxHurt;
            yield return null;
        }
        // The loop can exit before t reaches 1, so the exact final value and fill are set after
        // it.
        hurt.text = finalCount.ToString();
        slider.value = (float)finalCount / MaxHurt;
    }

    /// <summary>
    /// Draws the finished state directly; StartMove later overwrites the text and bar to animate
    /// them.
    /// </summary>
    protected override void DoBindValue(HurtRecordItem val)
    {
        AtlasHelper.BindDropSprite(icon, val.wuJiangName, false);
        // Fixed sizes replace whatever the sprite helper left.
        icon.width = 107;
        icon.height = 70;
        StarHelper.BindHeadFrame(headFrame, val.breakLevel, false);
        headFrame.width = 112;
        headFrame.height = 83;
        headFrame.transform.localPosition = new Vector3(22, -2, 0);
        talent.spriteName = AssetHelper.TalentIcon(val.wuJiangName);
        StarHelper.ClearStar(starRoot);
        StarHelper.ShowStar(starRoot, val.star, talent.depth + 1, Vector3.zero, new Vector3(9, 0, 0), 11, true, true);
        level.text = val.level > 0 ? val.level.ToString() : string.Empty;
        hurt.text = val.hurt.ToString();
        // The fill is derived from the label text just written, so the bar matches the shown
        // number.
        slider.value = (float)int.Parse(hurt.text) / MaxHurt;
        // Enemy rows mirror the player layout: the bar fills right to left, the text anchors
        // right, and the head moves to the right side.
        if (IsEnemy)
        {
            slider.fillDirection = UIProgressBar.FillDirection.RightToLeft;
            sliderIcon.spriteName = "ui_com_jindutiao11";
            hurt.pivot = UIWidget.Pivot.Right;
            hurt.transform.localPosition = new Vector2(220, 25);
            slider.transform.localPosition = new Vector2(-164, -17);
            headObj.transform.localPosition = new Vector2(104, 0);
        }
        else
        {
            slider.fillDirection = UIProgressBar.FillDirection.LeftToRight;
            sliderIcon.spriteName = "ui_com_jindutiao10";
            hurt.pivot = UIWidget.Pivot.Left;
            hurt.transform.localPosition = new Vector2(45, 24);
            slider.transform.localPosition = new Vector2(-82, -17);

            headObj.transform.localPosition = new Vector2(-130, 0);
        }
    }
}
