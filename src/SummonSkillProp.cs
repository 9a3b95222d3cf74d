/*
 * Shows a skill's icon, frame, title and effect text. Awake caches the sprites and labels by index
 * from sibling containers, so BindValue works only after Awake has run.
 */
using UnityEngine;
public sealed class SummonSkillProp : MonoBehaviour
{
    void Awake()
    {
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
        this.icon = sprites[0];
        this.frame = sprites[1];
        this.lbName = labels[0];
        this.effect = labels[2];
    }
	
	public void BindValue(string skillName, int logoSize = 77)
	{
        AtlasHelper.BindSkillSprite(this.icon, skillName, logoSize == 77);
        // At the default size of 77, the sprites keep their current size; any other size resizes
        // the icon and makes the frame 7 larger, so 60 gives a 67 frame.
        if (logoSize != 77)
        {
            this.icon.height = logoSize;
            this.icon.width = logoSize;
            this.frame.height = logoSize + 7;
            this.frame.width = logoSize + 7;
        }

        this.lbName.text = ResTableFullNameWrapper.GetItem("skill", skillName, "title");
        this.effect.text = ResTableFullNameWrapper.GetItem("skill", skillName, "effect");
	}
	
    private UISprite icon;
    private UISprite frame;
    private UILabel lbName;
    private UILabel effect;
}
