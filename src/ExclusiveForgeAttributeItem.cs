/*
 * Displays one attribute row of an exclusive weapon's forge panel, either as a single current
 * value or as a former/later pair. Awake fills the label and window fields by position from the
 * attached containers. When the row is bound, DoBindValue reads IsMaxLevel, shows exactly one of
 * the two windows and fills its labels. IsMaxLevel must therefore be set before binding. Critical
 * damage attributes are shown as percentages and all others as plain numbers.
 */
using UnityEngine;

public sealed class ExclusiveForgeAttributeItem : ListItemBase<ExclusiveAttributeItem>
{
    private GameObject _twoAttributeWindow;

    private GameObject _oneAttributeWindow;

    private UILabel _attributeName;

    private UILabel _attributeFormer;
    
    private UILabel _attributeLater;

    private UILabel _singleAttributeName;

    private UILabel _singleAttribute;

    public bool IsMaxLevel { get; set; }

    void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        // Fields are taken by position, so the prefab must supply at least five labels and two
        // objects in this order, or indexing fails here.
        var labelContainer = GetComponent<UILabelContainer>().labels;
        var objContainer = GetComponent<GameObjectContainer>().pars;

        _attributeName = labelContainer[0];
        _attributeFormer = labelContainer[1];
        _attributeLater = labelContainer[2];
        _singleAttributeName = labelContainer[3];
        _singleAttribute = labelContainer[4];

        _twoAttributeWindow = objContainer[0];
        _oneAttributeWindow = objContainer[1];
    }

    protected override void DoBindValue(ExclusiveAttributeItem val)
    {
        // At max level only one window is filled, and it shows only formerAttribute; otherwise the
        // two-value window shows former and later side by side.
        if (CheckIsForgeLevelMax())
        {
            ShowTwoAttributeWindow(false);
            ShowOneAttributeWindow(true);
            LoadOneAttributeWindowInfo(val);
        }
        else
        {
            ShowOneAttributeWindow(false);
            ShowTwoAttributeWindow(true);
            LoadTwoAttributeWindowInfo(val);
        }
    }

    private void ShowOneAttributeWindow(bool isTrue)
    {
        _oneAttributeWindow.SetActive(isTrue);
    }

    private void ShowTwoAttributeWindow(bool isTrue)
    {
        _twoAttributeWindow.SetActive(isTrue);
    }

    private void LoadOneAttributeWindowInfo(ExclusiveAttributeItem val)
    {
        string attrName = val.attributeName;
        // The raw attribute name doubles as the localization key for the displayed name.
        string loaclAttrName = Localization.instance.Get(attrName);
        float attrValue = val.formerAttribute;
        string formerLocalValue = string.Empty;
        // These two keys are stored as fractions, so a formerAttribute of 0.5 is shown as "50%";
        // every other attribute is printed unchanged.
        if (attrName.Equals("phyCritDam") || attrName.Equals("magCritDam"))
        {
            formerLocalValue = (attrValue * 100) + "%";
        }
        else
        {
            formerLocalValue = attrValue.ToString();
        }

        _singleAttributeName.text = loaclAttrName;
        _singleAttribute.text = formerLocalValue;
    }

    private void LoadTwoAttributeWindowInfo(ExclusiveAttributeItem val)
    {
        string attrName = val.attributeName;
        string loaclAttrName = Localization.instance.Get(attrName);
        string formerLocalValue = string.Empty;
        string laterLocalValue = string.Empty;
        // Both values use the same percentage rule as the single window, so 0.2 and 0.35 become
        // "20%" and "35%".
        if (attrName.Equals("phyCritDam") || attrName.Equals("magCritDam"))
        {
            formerLocalValue = (val.formerAttribute * 100) + "%";
            laterLocalValue = (val.laterAttribute * 100) + "%";
        }
        else
        {
            formerLocalValue = val.formerAttribute.ToString();
            laterLocalValue = val.laterAttribute.ToString();
        }

		_attributeName.text = loaclAttrName;
        _attributeFormer.text = formerLocalValue;
        _attributeLater.text = laterLocalValue;
    }

    private bool CheckIsForgeLevelMax()
    {
        return IsMaxLevel;
    }
}
