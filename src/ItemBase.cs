/*
 * Shows a detail panel while the item is pressed. Awake fills the name and description labels and
 * the panel from container components by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBase : MonoBehaviour
{
    public UILabel lbName;
    public UILabel lbDesc;
    public UIPanel detailPanel;

    protected bool isNull;

    private int depth = -1;

    protected virtual void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UIPanel> panels = GetComponent<UIPanelContainer>().panels;

        lbName = labels[0];
        lbDesc = labels[1];

        detailPanel = panels[0];
    }

    void OnPress(bool isDown)
    {
        if (isNull)
        {
            return;
        }

        // The depth is computed once and reused; for example, an offset of 10 gives 11. Items with
        // isNull set ignore presses.
        if (depth < 0)
        {
            depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset() + 1;
        }

        detailPanel.depth = depth;

        NGUITools.SetActive(detailPanel.gameObject, isDown);
    }
}
