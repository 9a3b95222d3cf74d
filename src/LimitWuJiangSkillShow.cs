/*
 * Displays a skill's title, description and effect from the "skill" resource table, with a detail
 * panel that is shown only while the element is held down. The panel's depth is computed on the
 * first press, then cached and reused.
 */
using UnityEngine;

public sealed class LimitWuJiangSkillShow : MonoBehaviour
{
    private UILabel lbName;
    private UILabel desp;
    private UILabel effect;
    private UIPanel detailPanel;

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var panels = GetComponent<UIPanelContainer>().panels;
        this.lbName = labels[0];
        this.desp = labels[1];
        this.effect = labels[2];
        this.detailPanel = panels[0];
    }

    /// <summary>
    /// -1 means the depth has not been computed yet. Any value of 0 or more is treated as cached.
    /// </summary>
    private int depth = -1;

    /// <summary>
    /// NGUI calls this with true on press and false on release, so the detail panel is visible only
    /// while the element is held.
    /// </summary>
    private void OnPress(bool isDown)
    {
        if(depth < 0)
        {
            // Puts the panel one level above the controller's current depth offset. The value is
            // computed on the first press and then kept.
            depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset() + 1;
        }
        detailPanel.depth = depth;
        detailPanel.gameObject.SetActive(isDown);
    }

    public void BindValue(string skillName)
    {
        lbName.text = ResTableFullNameWrapper.GetItem("skill", skillName, "title"); 
        // "desp" + 1 produces the column name "desp1".
        desp.text = ResTableFullNameWrapper.GetItem("skill", skillName, "desp" + 1);
        effect.text = ResTableFullNameWrapper.GetItem("skill", skillName, "effect");
        // Hides the detail panel at bind time, so it starts hidden until a press.
        detailPanel.gameObject.SetActive(false);
    }
}
