/*
 * Shows one wuJiang entry. Awake maps the name label, icon and star root by index. BindValue sets
 * the title and icon, forces the icon to 73 by 73 and clears any stars.
 */
using UnityEngine;


public sealed class ExploreWuJiangProp : MonoBehaviour {
    public UILabel lbName;

    public UISprite icon;

    public GameObject starRoot;

    void Awake() {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;

        lbName = labels[0];
        icon = sprites[0];
        starRoot = pars[0];
    }

    public void BindValue(string wuJiangName) {
        lbName.text = DropHelper.DropTitle(wuJiangName);
        AtlasHelper.BindDropSprite(icon, wuJiangName);
       
        // The size is set after BindDropSprite, so it replaces whatever size the binding left.
        icon.width = icon.height = 73;
        StarHelper.ClearStar(starRoot);
    }

}
