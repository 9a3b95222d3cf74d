/*
 * Formation slot that adds a health bar to the base slot. Awake takes the first slider from its
 * container. BindValue hides the bar for an empty slot, or fills it with current blood over total
 * blood, capped at full.
 */
using System;


public sealed class AlwaysAttackFormationWuJiang :FormationBaseWuJiang<AlwaysAttackWuJiangEx>
{
    public UISlider blood;

    protected override void Awake()
    {
        base.Awake();
        var sliders = GetComponent<UISliderContainer>().sliders;
        blood = sliders[0];
    }

    public override void BindValue(AlwaysAttackWuJiangEx data, Action<AlwaysAttackWuJiangEx, int> onClickEvent)
    {
        base.BindValue(data,onClickEvent);
        if (data == null)
        {
            blood.gameObject.SetActive(false);
        }
        else
        {
            blood.gameObject.SetActive(true);
            // The cap also avoids a division when totalBlood is 0. Example: 30 of 120 gives 0.25,
            // and 150 of 120 gives 1.
            if (data.currentBlood >= data.totalBlood)
            {
                blood.value = 1;
            }
            else
            {
                blood.value = (float)data.currentBlood / (float)data.totalBlood;
            }
            MarkChangedHelper.MarkChanged(blood.gameObject);
        }
    }
}
