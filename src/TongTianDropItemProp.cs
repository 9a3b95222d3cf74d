/*
 * Shows one TongTian drop slot. BindValue reads the star from the name's last character, sets the
 * frame and label, and records which effect to use. PlayFx later starts that effect unless one is
 * already playing.
 */
using System;
using UnityEngine;

public sealed class TongTianDropItemProp : MonoBehaviour 
{
	public UISprite frame;
	public UI3DFX fx;
	public UILabel itemName;
	private int star;
	private string dropName;
    private bool isFightSoul;

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;

        frame = sprites[0];
        fx = ui3dFx[0];

        itemName = labels[0];
    }

	public void PlayFx()
	{
		if (!fx.IsPlaying)
		{
            // isFightSoul is true for names not starting with fightsoul_6_, which play the
            // numbered wenhao effect. fightsoul_6_ names instead read the fx column of the
            // fightsoul table at key (6, star).
            if (isFightSoul)
            {
                fx.Play("fx_ui_wenhao" + star);
            }
            else
            {
                var fightSoulResTable = ResTableContainer.GetTable("fightsoul");
                var key = FightSoulTbl.GetKey(6, star);
                var fxName = fightSoulResTable.Get(key, "fx");
                fx.Play(fxName);
            }
		}
	}

	public void BindValue(string dropName)
	{
		this.dropName = dropName;
		var s = int.Parse(dropName.Substring(dropName.Length - 1 , 1));
        var localization = Localization.instance;

		// Binding also shows the slot; PlayFx uses the star and flag stored here, so it must run
		// after BindValue.
		gameObject.SetActive(true);
        frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(s);
		this.star = s;

        if (dropName.StartsWith("fightsoul_6_"))
        {
            isFightSoul = false;
            itemName.text = localization.Get("fightsoul_6");
        } 
        else
        {
            isFightSoul = true;
            itemName.text = localization.Get("fightsoulpinzhi_" + s) + localization.Get("fightsoul");
        }
        
	}
}
