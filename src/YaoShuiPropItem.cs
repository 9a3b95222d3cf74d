/*
 * List cell for an exp item that shows its icon, rarity frame, owned count and exp gain. Ownership
 * comes from the package lookup by Value.name. When the item is owned, the icon is white, the
 * count shows and the button hides. Otherwise the icon is grayed and the button shows.
 */
using UnityEngine;

public sealed class YaoShuiPropItem : ListItemBase<YaoShuiItem> {
	public UILabel num;
    public UILabel exp;
    public UISprite icon;
    public UISprite frame;

	void Awake() {
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var onclicks = GetComponent<OnClickContainer>().onClickWrappers;

		// Click wrapper 0 opens the detail and wrapper 1 is the button.
		this.onDetailClick = onclicks [0];
		this.onBtnClick = onclicks [1];
		
		this.num = labels[0];
		this.exp = labels[1];
		
		this.icon = sprites[0];
		this.frame = sprites[1];
	}

	public override bool CanClickDetail() {
        var pkg = HttpWrapper.instance.GetPackageItem(Value.name);
		return pkg != null && pkg.count > 0;
    }

    public void HideBtn() {
        this.onBtnClick.gameObject.SetActive(false);
    }

    /// <summary>
    /// Exactly the opposite of CanClickDetail: the button is active only when none are owned.
    /// </summary>
    public override bool CanClickBtn() {
        var pkg = HttpWrapper.instance.GetPackageItem(Value.name);
        return pkg == null || pkg.count == 0;
	}

	protected override void DoBindValue(YaoShuiItem val) {
		AtlasHelper.BindDropSprite(icon, "item_xiaohao_jingyan_"+val.id, true);
		StarHelper.BindItemFrame(frame, DropHelper.DropColor("item_xiaohao_jingyan_"+val.id), true);
		var pkg = HttpWrapper.instance.GetPackageItem(Value.name);
        if (pkg != null && pkg.count > 0) {
			icon.color = Color.white;
			onBtnClick.gameObject.SetActive(false);
            num.gameObject.SetActive(true);
            num.text = "x" + pkg.count;
		} else {
			icon.color = Color.gray;
			onBtnClick.gameObject.SetActive(true);

            num.gameObject.SetActive(false);
        }

		exp.text = "+" + val.exp;
	}
}
