/*
 * Game-over reward display for TongTian. TongTianRewardList builds one TongTianRewardItem per
 * BattleDropItem from a prefab. Each item reads a soul number and star from the drop's name to set
 * its frame, effect, label text and colour. playFx starts or stops every item's effect.
 */
using UnityEngine;
using System;

public sealed class TongTianRewardItem : ListItemBase<BattleDropItem>
{
    public UISprite frame;
    public UI3DFX fx;
    public UILabel soulName;
    public UILabel count;

    void Awake()
    {
        var uiLabels = GetComponent<UILabelContainer>().labels;
        var uiSprites = GetComponent<UISpriteContainer>().sprites;
        var ui3dFXs = GetComponent<UI3DFxContainer>().ui3dFx;
        frame = uiSprites[0];
        fx = ui3dFXs[0];
        soulName = uiLabels[0];
        count = uiLabels[1];
    }

    public void PlayFx()
    {
        // With no bound value the effect is stopped; otherwise it is moved to the UI 3D effect
        // layer and played only if not already running.
        if (Value == null)
        {
            fx.Stop();
        }
        else
        {
            LocalUtils.Utils.SetLayer(fx.gameObject, LayerManager.UI3DFxLayer);
            if (!fx.IsPlaying)
            {
                fx.Play(null);
            }
        }
    }

    protected override void DoBindValue(BattleDropItem item)
    {
        var name = item.name;
        // Reads single digits from the name's end: soul is the third-last character and star the
        // last, e.g. "abc3_5" gives soul 3 and star 5. A non-digit there, or a name shorter than
        // three characters, throws.
        var soul = int.Parse(name.Substring(name.Length - 3, 1));
        var star = int.Parse(name.Substring(name.Length - 1, 1));
        frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(star);
        FightSoulHelper.PlayFightSoulFX(fx, soul, star);
        soulName.text = Localization.instance.Get("fightsoul_" + soul);
        soulName.color = FightSoulHelper.StarColor(star, true);
        count.text = "x" + item.count;
    }
}

public sealed class TongTianRewardList : ListBase<BattleDropItem>
{
    protected override string PrefabName
    {
        get { return "ui_item_tongtianrewarditem"; }
    }

    protected override System.Type ItemType
    {
        get { return typeof(TongTianRewardItem); }
    }

    public void playFx()
    {
        // Items without a TongTianRewardItem component are passed over.
        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = items[i];
            var listItem = item.GetComponent<TongTianRewardItem>();
            if (listItem != null)
                listItem.PlayFx();
        }
    }
}
