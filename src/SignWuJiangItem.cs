/*
 * Binds a general's entry by name: the title comes from the drop title helper, the logo from the
 * drop atlas, stars are cleared, and the position text is read from the actor table's orientation
 * column.
 */
using UnityEngine;

public sealed class SignWuJiangItem : MonoBehaviour
{
	public UISprite logo;
	public UILabel title;
	public UILabel pos;
	public GameObject starRoot;
	
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;

		logo = sprites[0];
		starRoot = pars[0];
		title = labels[0];
		pos = labels[1];
    }
	
	public void BindValue(string wuJiangName)
	{
		title.text = DropHelper.DropTitle(wuJiangName);
		AtlasHelper.BindDropSprite(logo, wuJiangName, false);
		StarHelper.ClearStar(starRoot);
		pos.text = ResTableFullNameWrapper.GetItem("actor", wuJiangName, "orientation");
	}
}
