/*
 * Renders one ranking row and the list that builds these rows. The list hands its shared value
 * format to each row before the base binding. The row colors rank, name and value by placing,
 * showing a medal sprite for the top three and a text rank otherwise.
 */
using UnityEngine;

public sealed class SingleRankItem : ListItemBase<RankPlayerInfo>
{
	public UISprite background;
	public UILabel rank;
	public UILabel playerName;
	public UILabel valLabel;
	public GameObject fenge1;
	public GameObject fenge2;
	public string ValStrFormat { get; set; }

	void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		var gameObjects = GetComponent<GameObjectContainer>().pars;

		onDetailClick = onClickWrappers[0];
		background = sprites[0];
		rank = labels[0];
		playerName = labels[1];
		valLabel = labels[2];
		
		fenge1 = gameObjects[0];
		fenge2 = gameObjects[1];
	}
	protected override void DoBindValue(RankPlayerInfo val)
	{
		// Default color for ranks outside 1 to 3; a rank of 0 or below still enters the top branch
		// but keeps this color and asks for sprite "ui_com_paiming0".
		var color="c0e3ad";
		if (val.rank <= 3)
		{
			if(val.rank==1)
			{
				color="f27c12";
			}else if(val.rank==2)
			{
				color="e864fa";
			}
			else if(val.rank==3)
			{
				color="26ad3c";
			}
			background.gameObject.SetActive(true);
			rank.gameObject.SetActive(false);
			background.spriteName = "ui_com_paiming" + val.rank;
		}
		else
		{
			background.gameObject.SetActive(false);
			rank.gameObject.SetActive(true);
			rank.text = string.Format("[{0}]{1}[-]",color,val.rank);
		}
		playerName.text = string.Format("[{0}]{1}[-]",color,val.playerBaseInfo.playerName);
		// ValStrFormat receives the color as {0} and the value as {1}; a value of 0 or less shows
		// the player's formatted level instead.
		if (val.val > 0)
		{
			valLabel.text = string.Format(ValStrFormat, color, val.val);
		}
		else
		{
			valLabel.text = string.Format("[{0}]{1}[-]", color, StarHelper.LevelFormat(val.playerBaseInfo.level));
		}

		fenge1.SetActive(val.rank <= 3);
		fenge2.SetActive(val.rank > 3);
	}
}
public sealed class SingleRankList : ListBase<RankPlayerInfo>
{
	public string ValStrFormat { get; set; }
	protected override string PrefabName
	{
		get { return "ui_item_singlerank"; }
	}
	protected override System.Type ItemType
	{
		get { return typeof(SingleRankItem); }
	}
	protected override void  BindValue(RankPlayerInfo val, GameObject obj)
	{
		// Copied before base.BindValue so the row already holds the format when its value is
		// bound.
		var item = obj.GetComponent<SingleRankItem>();
		item.ValStrFormat = ValStrFormat;
		base.BindValue(val, obj);
	}
}
