/*
 * Shows a title with a name, a formatted level and up to five star objects. Because isShouldUpdate
 * always returns false, the title is positioned only on the first frame after a bind or value
 * update, despite followTarget.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class HudWuJiangTitle : HudTitleBase 
{
    public UILabel playerName;

    public UILabel level;

    public List<GameObject> stars;

    void Awake()
    {
        var labels = this.GetComponent<UILabelContainer>().labels;
        var pars = this.GetComponent<GameObjectContainer>().pars;

        this.followTarget = true;
        this.updateFrameCount = 2;
        playerName = labels[0];
        level = labels[1];
        // Requires at least five entries in the GameObjectContainer.
        stars = new List<GameObject>() { pars[0], pars[1], pars[2], pars[3], pars[4] };
    }

    protected override bool isShouldUpdate()
    {
        return false;
    }


	//pars[0] = 玩家
	//pars[1] = level
	//pars[2] = star
    protected override void DoBindValue(params object[] pars)
    {
        playerName.text = (string)pars[0];
        level.text = StarHelper.LevelFormat( (int)pars[1] );

        // Lights the first star objects, so 3 turns on indices 0 to 2 and off 3 to 4. A value of 5
        // or more lights all five, and 0 or less lights none.
        int star = (int)pars[2];
        for (int i = 0; i < stars.Count; i++)
        {
            if (i < star)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
    }
}
