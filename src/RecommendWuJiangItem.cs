/*
 * Shows one recommended wujiang's icon and title and puts its detail panel above the current UI
 * depth. The depth is computed on the first BindValue and cached, with -1 meaning not yet
 * computed. For example, an offset of 20 gives depth 21 on that call and on every later call.
 */
using UnityEngine;

public sealed class RecommendWuJiangItem : MonoBehaviour
{
    #region Field

    public UISprite icon;
    public UILabel wuJiangTitle;
    public UIPanel detailPanel;

    private int depth = -1;

    #endregion

    #region Function

    private void Awake()
    {
        //组件初始化
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var panels = GetComponent<UIPanelContainer>().panels;

        icon = sprites[0];
        wuJiangTitle = labels[0];
        detailPanel = panels[0];
    }

    #endregion

    public void BindValue(string wuJiangName)
    {
        AtlasHelper.BindDropSprite(icon, wuJiangName, false);
        wuJiangTitle.text = DropHelper.DropTitle(wuJiangName);
        if (depth < 0)
        {
            depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset() + 1;
        }
        detailPanel.depth = depth;
    }
}
