/// <summary>
/// List entry in the always-attack hero picker that adds a health bar and a dead marker to the base
/// entry. Placeholder entries, whose hero name is empty, hide the bar, cover and marker. Dead
/// heroes show an empty bar and the marker. Living heroes show current blood over total blood. The
/// cover shows when an entry is locked, selected or dead.
/// </summary>
public sealed class AlwaysAttackFormationWuJiangItem :FormationBaseListItem<AlwaysAttackWuJiangEx>
{
    public UISlider blood;
    public UnityEngine.GameObject isDead;

    protected override void Awake()
    {
        base.Awake();
        var sliders = GetComponent<UISliderContainer>().sliders;
        var objs = GetComponent<GameObjectContainer>().pars;
        blood = sliders[0];
        isDead = objs[3];
    }

    protected override void DoBindValue(FormationWuJiangExt<AlwaysAttackWuJiangEx> val)
    {
        base.DoBindValue(val);
        if (!string.IsNullOrEmpty(val.wuJiangEx.wuJiang.name))
        {
            blood.gameObject.SetActive(true);
            if(val.wuJiangEx.isDead)
            {
                blood.value = 0;
                isDead.SetActive(true);
            }
            else
            {
                isDead.SetActive(false);
                blood.value = (float)val.wuJiangEx.currentBlood / (float)val.wuJiangEx.totalBlood;
            }
            cover.SetActive(val.isLock || val.isSelected || val.wuJiangEx.isDead);
        }
        else
        {
            blood.gameObject.SetActive(false);
            cover.SetActive(false);
            isDead.SetActive(false);
        }
    }
}
