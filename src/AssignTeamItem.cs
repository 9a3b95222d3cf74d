/*
 * Shows one legion war team formation as a list row, with a title, five member slots, and either
 * an empty placeholder or a detail view. AssignTeamList builds these rows from the
 * ui_item_legionWujiangTeam prefab and pads the list with fresh formations when it is not full.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

public sealed class AssignTeamItem : ListItemBase<LegionWarMemberFormation>
{
  public UILabel title;
  public GameObject removeBtnObj;
  public GameObject isMyTeamObj;
  public GameObject emptyObj;
  public GameObject detailObj;
  public List<LegionWarTeamProp> wujiangs = new List<LegionWarTeamProp>();

  void Awake()
  {
    // Reads the prefab's containers by fixed index, so the container order must match. Objects 0–4
    // become the five member slots, and 5–8 are the remove button, the own-team marker, the empty
    // view and the detail view.
    var objs = base.GetComponent<GameObjectContainer>().pars;
    var onClicks = base.GetComponent<OnClickContainer>().onClickWrappers;
    var labels = base.GetComponent<UILabelContainer>().labels;
    onBtnClick = onClicks[0];
    title = labels[0];
    wujiangs = new List<LegionWarTeamProp>(){objs[0].AddComponent<LegionWarTeamProp>(),
                                              objs[1].AddComponent<LegionWarTeamProp>(), 
                                              objs[2].AddComponent<LegionWarTeamProp>(), 
                                              objs[3].AddComponent<LegionWarTeamProp>(),
                                              objs[4].AddComponent<LegionWarTeamProp>()};
    removeBtnObj = objs[5];
    isMyTeamObj = objs[6];
    emptyObj = objs[7];
    detailObj = objs[8];
  }

  protected override void DoBindValue(LegionWarMemberFormation val)
  {
    // A formation whose nickName is null or empty is shown as an unfilled slot.
    if (string.IsNullOrEmpty(val.nickName))
    {
      emptyObj.SetActive(true);
      detailObj.SetActive(false);
    }
    else
    {
            emptyObj.SetActive(false);
            detailObj.SetActive(true);
            // A nickName equal to the logged-in player's marks the team as the player's own. That
            // shows the marker and the remove button and uses the my-team title, while other teams
            // get a formatted title with the member's name and no remove button.
            if (val.nickName.Equals(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName))
            {
                isMyTeamObj.SetActive(true);
            }
            else isMyTeamObj.SetActive(false);

            var loc = Localization.instance;
            if (val.nickName.Equals(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName))
            {
                title.text = loc.Get("legionwar_myTeam");
                removeBtnObj.SetActive(true);
            }
            else
            {
                title.text = string.Format(loc.Get("legionwar_memberTeam"), val.nickName);
                removeBtnObj.SetActive(false);
            }

            // val.wuJiangs must hold at least as many entries as the five slots, or indexing past
            // its end throws.
            for (int i = 0; i < wujiangs.Count; i++)
            {
                wujiangs[i].BindValue(val.wuJiangs[i]);
            }
        }
    }
}

sealed class AssignTeamList : ListBase<LegionWarMemberFormation>
{
  protected override string PrefabName { get { return "ui_item_legionWujiangTeam"; } }
  protected override System.Type ItemType { get { return typeof(AssignTeamItem); } }
  protected override LegionWarMemberFormation CreateEmptyItem() { return new LegionWarMemberFormation(); }
  protected override bool AddEmptyIfNotFull { get { return true; } }
}
