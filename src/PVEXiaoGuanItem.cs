/*
 * Shows one stage entry of a PVE stage list. Awake takes its label, icon, stars, name object,
 * click wrapper and effect by index from container components on the same object. BindValue then
 * fills them from a XiaoGuan record and from table lookups, and picks a normal or grey look from
 * lock state and player level. A click passes the last bound record to onDetailClick. Awake has to
 * run before BindValue, which uses the fields Awake sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class PVEXiaoGuanItem : MonoBehaviour
{
	public UILabel xiaoguanName;
	public UISprite icon;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;

	public OnClickWrapper onClick;
	
	public UI3DFX uiFx;

	public GameObject nameObj;
	private XiaoGuan xiaoguanData;

	public System.Action<XiaoGuan> onDetailClick;
	
	/// <summary>
	/// Indices are fixed by the prefab: labels[0] is the name, pars[0..2] are stars one to three
	/// and pars[3] is the name object. A container list with fewer entries throws when indexed.
	/// </summary>
	void Awake()
	{
		UILabelContainer labelCon = GetComponent<UILabelContainer>();
		UISpriteContainer spriteCon = GetComponent<UISpriteContainer>();
		GameObjectContainer goCon = GetComponent<GameObjectContainer>();
		UI3DFxContainer ui3dFxCon = GetComponent<UI3DFxContainer>();
		
		List<UILabel> labels = labelCon.labels;
		List<UISprite> sprites = spriteCon.sprites;
		List<GameObject> pars = goCon.pars;
		List<UI3DFX> ui3dFx = ui3dFxCon.ui3dFx;
		
		OnClickContainer clickCon = GetComponent<OnClickContainer>();
		List<OnClickWrapper> clickwarps = clickCon.onClickWrappers;
		
		xiaoguanName = labels[0];
		
		icon = sprites[0];

		onClick = clickwarps[0];
		
		uiFx = ui3dFx[0];
		
		star1 = pars[0];
		star2 = pars[1];
		star3 = pars[2];

		nameObj = pars[3];
	}

	/// <summary>
	/// BindValue hooks this to the click wrapper, and it passes whatever record was bound last, so
	/// an item that is bound again reports its newest data.
	/// </summary>
	void OnClickEvent(GameObject obj)
	{
		if(onDetailClick != null)
		{
			onDetailClick( (this.xiaoguanData) );
		}
	}
	
	/// <summary>
	/// Waits one frame, then plays the effect. BindValue starts this only for the current, unlocked
	/// stage.
	/// </summary>
	IEnumerator ShowFx()
	{
		yield return null;
		uiFx.Play(null);
	}
	
	public void BindValue(bool isCurrent, XiaoGuan xiaoguanData)
	{
		onClick.onClick = this.OnClickEvent;
		this.xiaoguanData = xiaoguanData;
		// Each of the three lookups on the "pve_xiaoguan" table uses this one key, built from the
		// record's daguanID and id.
		string tmpId = PVEHelper.GetXiaoGuanKey(xiaoguanData.daguanID, xiaoguanData.id);
        xiaoguanName.text = ResTableFullNameWrapper.GetItem("pve_xiaoguan", tmpId, "title");

        string iconName = ResTableFullNameWrapper.GetItem("pve_xiaoguan", tmpId, "icon");

		// Both conditions are needed. A player at level 20 sees a stage with level 25 greyed even
		// when locked is false.
		if (!xiaoguanData.locked && HttpWrapper.instance.PlayerInfo.Level >= xiaoguanData.level)
		{
			// 加载xiaoguanData中的配置
			if (!string.IsNullOrEmpty(iconName))
			{
				icon.spriteName = iconName;
			}
			else
			{
				icon.spriteName = "ui_com_guanqia1";
			}

			nameObj.SetActive(true);

			if (isCurrent)
			{
				StartCoroutine(ShowFx());
			}
			else
			{
				uiFx.Stop();
			}
        }
        else
        {
            //加载灰色的guanqia
			if (!string.IsNullOrEmpty(iconName))
			{
                // The grey sprite comes from the "disableicon" column only when the "icon" column
                // is non-empty; otherwise a fixed fallback sprite is used.
                string disableIcon = ResTableFullNameWrapper.GetItem("pve_xiaoguan", tmpId, "disableicon");
                icon.spriteName = disableIcon;
			}
			else
			{
				icon.spriteName = "ui_com_guanqia2";
			}
			nameObj.SetActive(false);
		}
		// Runs after the sprite name is chosen, so the widget is sized to whichever sprite was
		// picked.
		icon.MakePixelPerfect();

		// Each star shows once the count reaches its threshold, so zero stars hides all three.
		star1.SetActive(xiaoguanData.star >= 1);
		star2.SetActive(xiaoguanData.star >= 2);
		star3.SetActive(xiaoguanData.star >= 3);

		// One star is centred. Two stars sit at x = -14 and 14. Three or more put star1 in the
		// centre and stars 2 and 3 at x = ±28, raised by 5. Zero stars leaves the positions
		// untouched.
		if (xiaoguanData.star == 1)
		{
			star1.transform.localPosition = Vector3.zero;
		}
		else if (xiaoguanData.star == 2)
		{
			star1.transform.localPosition = new Vector3(-14, 0f, 0);
			star2.transform.localPosition = new Vector3(14, 0f, 0);
		}
		else if (xiaoguanData.star >= 3)
		{
			star1.transform.localPosition = Vector3.zero;
			star2.transform.localPosition = new Vector3(-28, 5f, 0);
			star3.transform.localPosition = new Vector3(28, 5f, 0);
		}
	}
}
