/*
 * Binds a list entry by integer id. DoBindValue reads title, description and icon from the
 * "jiangli" table, then uses the id to choose which HttpWrapper query controls the hint marker and
 * whether the new marker appears. Awake fills the public fields from container components by
 * index. afterCheck recolours both labels when the checked state changes.
 */
using UnityEngine;

public sealed class JiangLiItemProp : CheckedItemBase<int>
{
    public UISprite icon;
    public UILabel title;
    public UILabel desp;
    public GameObject hint;
    public GameObject newObj;

    /// <summary>
    /// Each container needs at least the indexed entries: two labels, one sprite, two GameObjects
    /// and one click wrapper. onDetailClick is not declared here, so it comes from CheckedItemBase.
    /// </summary>
    void Awake()
    {
    	// icon title desp onDetailClick
    	var labels = GetComponent<UILabelContainer>().labels;
    	var sprites = GetComponent<UISpriteContainer>().sprites;
    	var pars = GetComponent<GameObjectContainer>().pars;
    	var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

		onDetailClick = onClickWrappers[0];
		icon = sprites[0];

		title = labels[0];
		desp = labels[1];
		hint = pars[0];
		newObj = pars[1];
    }

    protected override void afterCheck(bool isChecked)
    {
        // The checked and unchecked states each use one fixed RGB colour, applied identically to
        // title and desp.
        if (isChecked)
        {
            title.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
            desp.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
        }
        else
        {
            title.color = new Color(0.2627451f, 0.9490196f, 0.6392157f);
            desp.color = new Color(0.2627451f, 0.9490196f, 0.6392157f);
        }
    }

    protected override void DoBindValue( int id)
    {
        // The id becomes the row key, so id 5 reads row "5" for title and desp, and BindIcon uses
        // the same key.
        IResTable item = ResTableContainer.jgv(JiangLiTbl.tblName);
        string str = id.ToString();
        JiangLiTbl.BindIcon(icon, str);
        title.text = item.Get(str, JiangLiTbl.title);
        desp.text = item.Get(str, JiangLiTbl.desp);
        HttpWrapper inst = SingletonBehaviour<HttpWrapper>.instance;
        // Each listed id maps to one HttpWrapper query for hint. Only ids 5, 12 and 13 can show
        // newObj, and id 7 hides both markers. An id not listed, such as 15, leaves hint and
        // newObj as the previous binding set them.
        switch (id)
        {
            case 0:
                hint.SetActive(inst.HasFirstPayGift());
                newObj.SetActive(false);
                break;
            case 1:
                hint.SetActive(inst.HasMonthCard());
                newObj.SetActive(false);
                break;
            case 16:
                hint.SetActive(inst.HasLifeTimeCard());
                newObj.SetActive(false);
                break;
            case 5:
                hint.SetActive(inst.HasPayGift());
                newObj.SetActive(inst.IsNewActivity(ENewActivities.PayGift));
                break;
            case 4:
                hint.SetActive(inst.HasVIPGift());
                newObj.SetActive(false);
                break;
            case 6:
                hint.SetActive(inst.HasGrowthFund());
                newObj.SetActive(false);
                break;
            case 7:
                hint.SetActive(false);
                newObj.SetActive(false);
                break;
            case 3:
                hint.SetActive(inst.HasLevelGift());
                newObj.SetActive(false);
                break;
            case 2:
                hint.SetActive(inst.HasLoginGift());
                newObj.SetActive(false);
                break;
            case 8:
                hint.SetActive(inst.HasLookForGift());
                newObj.SetActive(false);
                break;
	        case 9:
	            hint.SetActive(inst.HasPayDayGift());
	            newObj.SetActive(false);
                break;
            case 10:
                hint.SetActive(inst.HasCaiShen());
                newObj.SetActive(false);
                break;
            case 11:
                hint.SetActive(inst.HasFightReward());
                newObj.SetActive(false);
                break;
            case 12:
                hint.SetActive(inst.HasDailyPayGift());
                newObj.SetActive(inst.IsNewActivity(ENewActivities.DailyPay));
                break;
            case 13:
                hint.SetActive(inst.HasSpendGoldGift());
                newObj.SetActive(inst.IsNewActivity(ENewActivities.SpendGold));
                break;
            case 14:
                hint.SetActive(inst.HasHuntSoulGift());
                newObj.SetActive(false);
                break;
        }
    }
}
