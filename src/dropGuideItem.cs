/// <summary>
/// Shows one drop source for an item as a checkable list row. Awake takes its widgets, check marker
/// and detail click from container components on the same object. DoBindValue picks a layout from
/// dropSource.status. Statuses 2, 3 and 4 show the title, the sub-title and the hint, and
/// CanClickDetail allows detail clicks for exactly these. DropTitle and DropXiaoGuanTitle turn
/// dropSource.type and its id1/id2 strings into display text by looking up table rows.
/// </summary>
public sealed class dropGuideItem : CheckedItemBase<DropSourceItem> {
	public UILabel title;
	public UILabel xiaoguanTitle;
	public UILabel status;
	public UILabel hint;
	public UISprite back;

	void Awake ()
	{
		var labelContainer = this.GetComponent<UILabelContainer> ();
		var clickContainer = this.GetComponent<OnClickContainer> ();
		var parContainer = this.GetComponent<GameObjectContainer> ();
		var spriteContainer = this.GetComponent<UISpriteContainer> ();
		
		// Wires the check marker object and the detail click wrapper used by the checked-item
		// logic.
		checkObj = parContainer.pars[0];
		onDetailClick = clickContainer.onClickWrappers[0];
		
		// Label order in the container is title, sub-title, status, then hint.
		title = labelContainer.labels[0];
		xiaoguanTitle = labelContainer.labels[1];
		status = labelContainer.labels[2];
		hint = labelContainer.labels[3];
		back = spriteContainer.sprites[0];
		
	}
	
	/// <summary>
	/// Types 1, 7 and 8 parse id1 as an int, and int.Parse throws on non-numeric text. Type 2 uses
	/// id1 directly as an actor key. Types 3 to 6 need no lookup.
	/// </summary>
	public static string DropTitle(DropSourceItem val)
	{
		if (val.dropSource.type == 1)
		{
			var daGuanId = int.Parse(val.dropSource.id1);
			var tmpDaGuanKey = PVEHelper.GetDaGuanKey(daGuanId);
			var daGuanTitle = ResTableFullNameWrapper.GetItem("pve_daguan", tmpDaGuanKey, "title");
			// For example, type 1 with id1 "3" looks up the pve_daguan title under GetDaGuanKey(3)
			// and prefixes it with the bracketed "ZhuXian" text.
			return string.Format ("【{0}】{1}", Localization.instance.Get ("ZhuXian"), daGuanTitle);
		}
		else if (val.dropSource.type == 7)
		{
			var key = HengSaoTbl.GetDaGuanKey(int.Parse(val.dropSource.id1));
			var daGuanTitle = ResTableFullNameWrapper.GetItem("hengsao", key, "title");
			return string.Format ("【{0}】", daGuanTitle);
		}
		else if (val.dropSource.type == 8)
		{
			var key = QunXiongTbl.GetDaGuanKey(int.Parse(val.dropSource.id1));
			var daGuanTitle = ResTableFullNameWrapper.GetItem("qunxiong", key, "title");
			return string.Format("【{0}】", daGuanTitle);
		}
		else if (val.dropSource.type == 3){
			return string.Format ("【{0}】", Localization.instance.Get ("LeiTai"));
		}
		else if (val.dropSource.type == 2)
		{	
			var wuJiang = val.dropSource.id1;
			var wujiangTitle = ResTableFullNameWrapper.GetItem("actor", wuJiang, "title");
			return string.Format ("【{0}】{1}", Localization.instance.Get ("LieZhuan"), wujiangTitle);
		}
		else if (val.dropSource.type == 4){	
			return string.Format ("【{0}】", Localization.instance.Get ("GongChengLueDi"));
		}
		else if (val.dropSource.type == 5){
			return string.Format ("【{0}】", Localization.instance.Get ("JJCExchange"));
		}
		else if (val.dropSource.type == 6){
			return string.Format ("【{0}】", Localization.instance.Get ("GCBZExchange"));
		}
		// Unknown types fall through to the "NoWayToGet" text with a leading space.
		return " " + Localization.instance.Get ("NoWayToGet");
	}
	
	/// <summary>
	/// Types 1, 7 and 8 parse both id1 and id2 as ints. Type 2 parses only id2, as a level. Every
	/// other type yields an empty sub-title.
	/// </summary>
	public static string DropXiaoGuanTitle(DropSourceItem val)
	{
		if (val.dropSource.type == 1)
		{
			var daGuanId = int.Parse(val.dropSource.id1);
			var xiaoguanId = int.Parse(val.dropSource.id2);
			var tmpXiaoguanKey = PVEHelper.GetXiaoGuanKey(daGuanId, xiaoguanId);
			var xiaoguanTitle = ResTableFullNameWrapper.GetItem("pve_xiaoguan", tmpXiaoguanKey, "title");			
			// Types 1 and 2 return the bare name, while types 7 and 8 wrap it in 【】.
			return xiaoguanTitle;
		}
		else if (val.dropSource.type == 7)
		{
			var key = HengSaoTbl.GetXiaoGuanKey(int.Parse(val.dropSource.id1), int.Parse(val.dropSource.id2));
			var xiaoguanTitle = ResTableFullNameWrapper.GetItem("hengsao", key, "title");
			return string.Format ("【{0}】", xiaoguanTitle);
		}
		else if (val.dropSource.type == 8)
		{
			var key = QunXiongTbl.GetXiaoGuanKey(int.Parse(val.dropSource.id1), int.Parse(val.dropSource.id2));
			var xiaoguanTitle = ResTableFullNameWrapper.GetItem("qunxiong", key, "title");
			return string.Format("【{0}】",xiaoguanTitle);
		}
		else if (val.dropSource.type == 2)
		{	
			var wuJiang = val.dropSource.id1;
			var level = int.Parse(val.dropSource.id2);
			var tmpKey = PVEHelper.GetLieZhuanKey(wuJiang, level);
			var levelName = ResTableFullNameWrapper.GetItem("pve_liezhuan", tmpKey, "name");
			return levelName;
		}
		return string.Empty;
	}
	
	protected override void afterCheck (bool isChecked)
	{
		if (isChecked)
		{	
			back.depth = 0;
		}
		else back.depth = 0;
	}
	
	public override bool CanClickDetail ()
	{
		// Must stay in step with the first branch of DoBindValue, which shows the hint for these
		// same statuses.
		return Value.dropSource.status == 3 || Value.dropSource.status == 4
			|| Value.dropSource.status == 2;		
	}
	
	protected override void DoBindValue (DropSourceItem val)
	{
		if (val.dropSource.status == 3 
			|| val.dropSource.status == 4 || val.dropSource.status == 2)
		{
			// "[-]" is NGUI markup that closes the last colour tag, so a colour opened inside the
			// text stops at this point.
			title.text = string.Format ("{0}[-]", DropTitle (val));			
			xiaoguanTitle.text = DropXiaoGuanTitle(val);
			hint.gameObject.SetActive (true);
			status.gameObject.SetActive (false);
		}
		else if (val.dropSource.status == 0 || val.dropSource.status == 1)
		{
			title.text = string.Format ("{0}[-]", DropTitle (val));
			xiaoguanTitle.text = string.Format ("{0}[-]", DropXiaoGuanTitle(val));
			hint.gameObject.SetActive (false);
			status.gameObject.SetActive (true);
		}
		else {
			title.text = string.Format ("{0}[-]", DropTitle (val));
			xiaoguanTitle.text = string.Empty;
			hint.gameObject.SetActive (false);
			status.gameObject.SetActive (false);
		}
		
	}
}
