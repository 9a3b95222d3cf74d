/*
 * Awake takes its widgets from the label and sprite containers by position and overwrites any
 * inspector values. The containers must therefore hold at least three labels and two sprites, in
 * that order. BindValue reads one table row keyed by the stage id and writes its five columns into
 * these widgets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 群雄大关: 标题, 两行说明, 图标与国家标志; 未解锁的大关用 disable 的图标和国家标志.
/// </summary>
public sealed class QunXiongDaGuanProp : MonoBehaviour
{
	public UILabel title;
	public UILabel desp1;
	public UILabel desp2;
	public UISprite icon;
	public UISprite country;

	private void Awake()
	{
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;

		title = labels[0];
		desp1 = labels[1];
		desp2 = labels[2];
		icon = sprites[0];
		country = sprites[1];
	}

	public void BindValue(QunXiongDaGuanInfo daGuan)
	{
		IResTable t = ResTableContainer.Get(QunXiongTbl.QunXiong_tbl);
		// Values come back in the order of the requested columns, which the indices below rely on.
		string[] row = t.GetRow(QunXiongTbl.GetDaGuanKey(daGuan.id), new string[] {
			QunXiongTbl.QunXiong_title,
			QunXiongTbl.QunXiong_daguandesp1,
			QunXiongTbl.QunXiong_daguandesp2,
			daGuan.islocked ? QunXiongTbl.QunXiong_disableicon : QunXiongTbl.QunXiong_icon,
			daGuan.islocked ? QunXiongTbl.QunXiong_disablecountry : QunXiongTbl.QunXiong_country,
		});
		title.text = row[0];
		desp1.text = row[1];
		desp2.text = row[2];
		icon.spriteName = row[3];
		country.spriteName = row[4];
	}
}
