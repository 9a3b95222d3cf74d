/*
 * Fills one quenching-material cell in a checkable list. Awake takes its widgets from the
 * container components by fixed index. DoBindValue, called through the CheckedItemBase parent,
 * sets the frame from the item's drop colour and the icon from its id. It then sets the label to
 * the player's package count for that id.
 */
using UnityEngine;


public sealed class ExclusiveQuenchingMaterialItem : CheckedItemBase<QuenchingMaterialItem> {
    UISprite _icon;

    UISprite _frame;

    UILabel _num;

    GameObject _selectedSprite;

    void Awake() {
        InitUi();
    }

    void InitUi() {
        var sprits = GetComponent<UISpriteContainer>().sprites;
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        // The indices must match the order of entries in each container. A reordered container
        // binds the wrong widgets.
        _icon = sprits[0];
        _frame = sprits[1];
        _num = labels[0];
        _selectedSprite = pars[0];
        onDetailClick = onClickWrappers[0];

        checkObj = _selectedSprite ;
    }

    protected override void DoBindValue(QuenchingMaterialItem item) {
        StarHelper.BindItemFrame(_frame, DropHelper.DropColor(item.itemId));
        AtlasHelper.BindDropSprite(_icon, item.itemId);

        // The count is read when the cell is bound, so the label shows the package as it was at
        // that moment.
        int num = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(item.itemId);

        _num.text = num.ToString();
    }

}
