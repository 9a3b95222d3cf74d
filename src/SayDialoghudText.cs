/*
 * Shows a speech-bubble HUD text. Awake takes the background sprite and two labels from the
 * container components. DoShow clears the name, sets the text and sizes the background to fit it.
 * DoUpdateOthers grows the scale over the first half second, and isShouldHide asks for hiding from
 * three seconds on.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class SayDialoghudText : HudTextItemBase
{
    public UISprite background;
    public UILabel wuJiangName;
    public UILabel text;

    void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        background = sprites[0];
        wuJiangName = labels[0];
        text = labels[1];
    }

    protected override bool isShouldHide(float time)
    {
        if (time >= 3.0f)
        {
            return true;
        }
        return false;
    }

    protected override void DoUpdateOthers(float time)
    {
        if (time > 0.5f)
        {
            return;
        }

        // Scale rises linearly over 0.5 seconds: time 0.25 gives 0.5, and time 0 is clamped up to
        // 0.02. Values within 0.01 of 1 snap to exactly 1.
        float x = (time * 1.0f / 0.5f);
        x = Mathf.Clamp(x, 0.02f, 1.0f);

        if (LocalUtils.Utils.Equals(x, 1.0f, 0.01f))
        {
            x = 1.0f;
        }

        Vector3 tarScale = new Vector3(x, x, x);
        this.transform.localScale = tarScale;
    }

    protected override Vector3 DoCalcOffset(float time)
    {
        return Vector3.zero;
    }

    protected override void DoShow(object[] pars)
    {
        wuJiangName.text = string.Empty;
        text.text = (string)pars[1];
        background.height = text.height + 50;
    }
}
