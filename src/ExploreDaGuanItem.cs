/*
 * Shows one DaGuanIndex entry in a checkable list. Awake maps widgets by index. DoBindValue looks
 * up the name and icon in the pve_daguan table under the key from PVEHelper.GetDaGuanKey.
 * CanClickDetail refuses detail clicks on locked entries.
 */
using UnityEngine;


public sealed class ExploreDaGuanItem : CheckedItemBase<DaGuanIndex> {
    public const string pveDaguan_icon = "icon";

    public const string pveDaguan_disableicon = "disableicon";

    public GameObject lockSprite;

    public UISprite icon;

    void Awake() {
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        var sprites = GetComponent<UISpriteContainer>().sprites;

        // onDetailClick, btnLabel and checkObj are members of the base class and are filled here
        // from the containers.
        onDetailClick = onClickWrappers[0];

        btnLabel = labels[0];
        lockSprite = pars[0];
        icon = sprites[0];
        checkObj = pars[1];
    }

    public override bool CanClickDetail() {
        return !Value.locked;
    }

    protected override void DoBindValue(DaGuanIndex val) {
        string key = PVEHelper.GetDaGuanKey(val.id);
        btnLabel.text = ResTableFullNameWrapper.GetItem("pve_daguan", key, "name");
        lockSprite.SetActive(val.locked);

        // Locked entries read the disableicon column and unlocked entries read the icon column,
        // from the same row.
        icon.spriteName = ResTableFullNameWrapper.GetItem("pve_daguan", key, val.locked ? pveDaguan_disableicon : pveDaguan_icon);
    }
}
