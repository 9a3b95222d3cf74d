/*
 * Shows one of an opponent's wuJiang with name, level and stars. Awake takes the widgets from
 * containers by index; BindValue looks up the display title in the actor table and colours it
 * through a localized format chosen by breakLevel.
 */
using UnityEngine;

public sealed class PVPOpponentWuJiangItem : MonoBehaviour
{
    #region Field

    public UILabel wuJiangName;
    public UILabel level;
    public GameObject starRoot;

    #endregion

    #region Function

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var gameObjects = GetComponent<GameObjectContainer>().pars;

        wuJiangName = labels[0];
        level = labels[1];
        starRoot = gameObjects[0];
    }

    public void BindValue(PlayerWuJiangInfo info)
    {
        var name = ResTableFullNameWrapper.GetItem("actor", info.wuJiangName, "title");
        // breakLevel 2 picks the key breakcolor_2, whose format receives the title as {0}.
        wuJiangName.text = string.Format(Localization.instance.Get("breakcolor_" + info.breakLevel), name);
        level.text = StarHelper.LevelFormat(info.level);

        StarHelper.ShowStar(starRoot, info.star, wuJiangName.depth, Vector3.zero, new Vector3(25f, 0f, 0f), 25);
    }

    #endregion
}
