/*
 * Drives one skill slot: Awake takes the widgets from the container components by fixed index,
 * BindValue fills them from a skill's detail and table text, and PlayFX restarts the attached 3D
 * effect.
 */
using UnityEngine;

public sealed class SkillItemProp : MonoBehaviour
{
	public UISprite icon;
	public UISprite frame;
	public UILabel skillName;
    public UILabel effect;
    public UILabel level;
	public GameObject selected;
	public GameObject locked;
	public GameObject hint;
	public OnClickWrapper onSkillClick;
	public UI3DFX fx;
	
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
		var onClickWrapers = GetComponent<OnClickContainer>().onClickWrappers;
		var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
		
		// Indices follow the order of entries in each container on the prefab, so reordering them
		// there swaps these references.
		icon = sprites[0];
		frame = sprites[1];
		skillName = labels[0];
		effect = labels[1];
		level = labels[2];
		selected = pars[0];
		locked = pars[1];
		hint = pars[2];
		onSkillClick = onClickWrapers[0];
		fx = ui3dFx[0];
    }
	
	public void PlayFX()
	{
		// Counts down over the effect's children, stopping the effect and destroying each child,
		// then plays it once at the end.
		for (int i = fx.transform.childCount - 1; i >= 0; i--)
		{
			fx.Stop();
			GameObject.Destroy(fx.transform.GetChild(i).gameObject);
		}
		fx.Play();
	}
	
	public void BindValue(Skill skill, bool isLocked, int currentType, System.Action<GameObject> clickSkill)
	{
		AtlasHelper.BindSkillSprite(icon, skill.detail.resName, true);
		StarHelper.BindItemFrame(frame, skill.detail.breakLevel, true);
		skillName.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(skill.detail.breakLevel), ResTableFullNameWrapper.GetItem("skill", skill.detail.resName, "title"));
		effect.text = ResTableFullNameWrapper.GetItem("skill", skill.detail.resName, "effect");
		level.text = string.Empty + skill.detail.level;
		locked.SetActive(isLocked);
		// Assignment replaces any handler from an earlier bind rather than adding to it.
		onSkillClick.onClick = clickSkill;
		if (skill.type == currentType)
		{
			selected.SetActive(true);
		}
		else
		{
			selected.SetActive(false);
		}
	}
}
