/*
 * Runs the screen where the player places their own teams at one of three legion war positions,
 * shown as pages, and then saves the result. DoInitShow copies the incoming own formations into
 * myTeams, builds a LegionWarAllTeamManager view model from the same data, starts caching the item
 * prefabs and draws page 0. Clicking an unassigned team places it at the current page's position.
 * Clicking a placed team removes it. Both handlers update myTeams and the view lists in step, then
 * call loadValue to redraw. Save sends myTeams in a LegionWarChangeFormationReq through
 * legionWarUIManager.ChangeFormation once the screen has returned. DoInitShow and the handlers
 * rely on the widgets wired in InitOther.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class legionWarSetTeamUIManager : UIManager
{
    /// <summary>
    /// The data passed to the screen; its myformations entries are not edited because the screen
    /// works on copies in myTeams.
    /// </summary>
    LegionWarAllFormation info;
    int legionID;
    /// <summary>
    /// View model holding the unassigned list and, for each of the three positions, the displayed
    /// entries and the count of the player's own teams there.
    /// </summary>
    LegionWarAllTeamManager curAllTeamsInfo;
    /// <summary>
    /// Working copies of the player's formations; their pos values are what Save sends, with 0
    /// meaning unassigned and 1 to 3 meaning a position.
    /// </summary>
    List<LegionWarFormation> myTeams;
    /// <summary>
    /// Zero-based page number; the matching position is pageIndex + 1.
    /// </summary>
    int pageIndex;

    protected override string groupName
    {
        get { return "LegionWarSetTeam"; }
    }

    public UIPageTable pageTable;
    public AssignTeamList assignList;
    public UnAssignTeamList unAssignList;

    public UILabel curPosLegionTeamCount, curPosMyTeamCount;

    /// <summary>
    /// Widgets are taken by index from container components on the prefab: the first page table,
    /// pars[0] for the assigned list, pars[1] for the unassigned list, labels[0] for the position's
    /// team total and labels[1] for the player's own count. The container entries must keep this
    /// order.
    /// </summary>
    protected override void InitOther()
    {
        List<GameObject> pars = gameObject.GetComponent<GameObjectContainer>().pars;
        List<UIPageTable> tables = gameObject.GetComponent<UIPageTableContainer>().pageTables;
        List<UILabel> labels = gameObject.GetComponent<UILabelContainer>().labels;

        pageTable = tables[0];
        assignList = pars[0].AddComponent<AssignTeamList>();
        unAssignList = pars[1].AddComponent<UnAssignTeamList>();

        curPosLegionTeamCount = labels[0];
        curPosMyTeamCount = labels[1];

        pageTable.doOnShow = OnPageChanged;
        unAssignList.OnDetailClick = DoAssignTeam;
        assignList.OnBtnClick = DoUnAssignTeam;
    }

    /// <summary>
    /// pars[0] must be a LegionWarAllFormation. pars[1] must render as an integer string, otherwise
    /// int.Parse throws.
    /// </summary>
    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        info = pars[0] as LegionWarAllFormation;
        legionID = int.Parse(pars[1].ToString());
        myTeams = new List<LegionWarFormation>();
        // Copies each formation so that later pos edits touch only myTeams.
        info.myformations.ForEach(delegate(LegionWarFormation f)
        {
            LegionWarFormation add = new LegionWarFormation();
            add.CopyFrom(f);
            myTeams.Add(add);
        });

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null,
                    delegate()
                    {
                        onFinished();
                    }
                    , "ui_item_wujiangTeamDetail", "ui_item_legionWujiangTeam");

        // The view model is built and page 0 drawn right after the cache request is issued, not
        // inside its callback; only onFinished waits for the assets.
        curAllTeamsInfo = new LegionWarAllTeamManager(info);
        OnPageChanged(0, null);
    }

    /// <summary>
    /// Called by the page table on page change and once directly at init; the GameObject argument
    /// is ignored.
    /// </summary>
    private void OnPageChanged(int index, GameObject targrt)
    {
        pageIndex = index;
        loadValue();
    }

    void loadValue()
    {
        // Puts unassigned teams (pos 0) before placed ones. For left at 0 and right at 2,
        // false.CompareTo(true) gives -1, so left sorts first. List.Sort is not stable, so order
        // within each group may change between redraws.
        curAllTeamsInfo.myUnAssignTeam.Sort((System.Comparison<UnAssignTeamFormation>)
            delegate(UnAssignTeamFormation left, UnAssignTeamFormation right)
            {
                return right.pos.Equals(0).CompareTo(left.pos.Equals(0));
            });
        unAssignList.UpdateList(curAllTeamsInfo.myUnAssignTeam, 0);
        unAssignList.Reposition();

        // Pages 0, 1 and 2 map to positions 1, 2 and 3; any other index leaves the assigned list
        // and labels as they were.
        switch (pageIndex + 1)
        {
            case 1:
                assignList.UpdateList(curAllTeamsInfo.topLegionTeam, 0);
                // Counts only entries with a nickname, so empty slots (null nickName) do not add
                // to the total.
                curPosLegionTeamCount.text = curAllTeamsInfo.topLegionTeam.FindAll(t => t.nickName != null).Count.ToString();
                curPosMyTeamCount.text = curAllTeamsInfo.topMyAssignTeamCount.ToString();
                break;
            case 2:
                assignList.UpdateList(curAllTeamsInfo.middleLegionTeam, 0);
                curPosLegionTeamCount.text = curAllTeamsInfo.middleLegionTeam.FindAll(t => t.nickName != null).Count.ToString();
                curPosMyTeamCount.text = curAllTeamsInfo.middleMyAssignTeamCount.ToString();
                break;
            case 3:
                assignList.UpdateList(curAllTeamsInfo.bottomLegionTeam, 0);
                curPosLegionTeamCount.text = curAllTeamsInfo.bottomLegionTeam.FindAll(t => t.nickName != null).Count.ToString();
                curPosMyTeamCount.text = curAllTeamsInfo.bottomMyAssignTeamCount.ToString();
                break;
        }

        assignList.Reposition();
    }

    /// <summary>
    /// Acts only on teams with pos 0; a team already placed somewhere is ignored. The own formation
    /// is found by comparing its first wuJiangs entry with team.name, so a miss makes Find return
    /// null and the assignment throw.
    /// </summary>
    private void DoAssignTeam(UnAssignTeamFormation team)
    {
        if (team.pos.Equals(0))
        {
            myTeams.Find(t => t.formation.wuJiangs[0].Equals(team.name)).pos = pageIndex + 1;
            curAllTeamsInfo.myUnAssignTeam.Find(t => t.Equals(team)).pos = pageIndex + 1;
            switch (pageIndex + 1)
            {
                case 1:
                    // Inserting at the front and then dropping the first empty slot keeps the list
                    // length. For example, [A, empty, empty] becomes [mine, A, empty, empty] and
                    // then [mine, A, empty]. If there is no empty slot, the list grows by one.
                    curAllTeamsInfo.topLegionTeam.Insert(0, GetAssignTeamData(team));
                    curAllTeamsInfo.topMyAssignTeamCount++;
                    if (curAllTeamsInfo.topLegionTeam.FindAll(t => t.nickName == null).Count > 0)
                    {
                        curAllTeamsInfo.topLegionTeam.Remove(curAllTeamsInfo.topLegionTeam.Find(t => t.nickName == null));
                    }

                    break;
                case 2:
                    curAllTeamsInfo.middleLegionTeam.Insert(0, GetAssignTeamData(team));
                    curAllTeamsInfo.middleMyAssignTeamCount++;
                    if (curAllTeamsInfo.middleLegionTeam.FindAll(t => t.nickName == null).Count > 0)
                    {
                        curAllTeamsInfo.middleLegionTeam.Remove(curAllTeamsInfo.middleLegionTeam.Find(t => t.nickName == null));
                    }

                    break;
                case 3:
                    curAllTeamsInfo.bottomLegionTeam.Insert(0, GetAssignTeamData(team));
                    curAllTeamsInfo.bottomMyAssignTeamCount++;
                    if (curAllTeamsInfo.bottomLegionTeam.FindAll(t => t.nickName == null).Count > 0)
                    {
                        curAllTeamsInfo.bottomLegionTeam.Remove(curAllTeamsInfo.bottomLegionTeam.Find(t => t.nickName == null));
                    }

                    break;
            }

            loadValue();
        }
    }

    /// <summary>
    /// Builds a display entry carrying the player's own nickname, so it counts as occupied, with
    /// name, star, level and breakLevel copied from each of the team's wujiangs in order.
    /// </summary>
    private LegionWarMemberFormation GetAssignTeamData(UnAssignTeamFormation team)
    {
        LegionWarMemberFormation lm = new LegionWarMemberFormation();
        lm.nickName = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName;
        lm.pos = pageIndex;
        for(int i = 0; i < team.wujiangs.Count; i++)
        {
            LegionWarWuJiangBase lw = new LegionWarWuJiangBase();
            lw.name = team.wujiangs[i].name;
            lw.star = team.wujiangs[i].star;
            lw.level = team.wujiangs[i].level;
            lw.breakLevel = team.wujiangs[i].breakLevel;
            lm.wuJiangs.Add(lw);
        }
        return lm;
    }

    /// <summary>
    /// Resets pos to 0 in both myTeams and the unassigned list, matching each by the name of the
    /// first wujiang. Remove only takes out this exact entry object, and no empty slot is put back,
    /// so the page's list shrinks by one.
    /// </summary>
    private void DoUnAssignTeam(LegionWarMemberFormation team)
    {
        myTeams.Find(t => t.formation.wuJiangs[0].Equals(team.wuJiangs[0].name)).pos = 0;
        // A full unassigned record is built from the clicked entry only to read its first
        // wujiang's name for the match.
        curAllTeamsInfo.myUnAssignTeam.Find(t => t.wujiangs[0].name.Equals(GetUnAssignTeamData(team).wujiangs[0].name)).pos = 0;
        switch (pageIndex + 1)
        {
            case 1:
                curAllTeamsInfo.topLegionTeam.Remove(team);
                curAllTeamsInfo.topMyAssignTeamCount--;
                break;
            case 2:
                curAllTeamsInfo.middleLegionTeam.Remove(team);
                curAllTeamsInfo.middleMyAssignTeamCount--;
                break;
            case 3:
                curAllTeamsInfo.bottomLegionTeam.Remove(team);
                curAllTeamsInfo.bottomMyAssignTeamCount--;
                break;
        }
        loadValue();
    }

    /// <summary>
    /// The first wujiang supplies name and frame (its breakLevel). Every wujiang is looked up by
    /// name from HttpWrapper, and teamFight is the sum of their Fight values; for example, 100 and
    /// 250 give 350.
    /// </summary>
    private UnAssignTeamFormation GetUnAssignTeamData(LegionWarMemberFormation team)
    {
        UnAssignTeamFormation unAssignTeam = new UnAssignTeamFormation();
        unAssignTeam.pos = team.pos;
        for(int i = 0; i < team.wuJiangs.Count; i++)
        {
            if(i == 0)
            {
                unAssignTeam.name = team.wuJiangs[i].name;
                unAssignTeam.frame = team.wuJiangs[i].breakLevel;
            }
            WuJiangBase wj = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(team.wuJiangs[i].name);
            unAssignTeam.wujiangs.Add(wj);
            unAssignTeam.teamFight += wj.Fight;
        }
        return unAssignTeam;
    }

    /// <summary>
    /// req.formations is the myTeams list itself, not a copy. The cast assumes the UI controller's
    /// current uiManager is a legionWarUIManager once ReturnBack runs the callback; otherwise the
    /// call throws.
    /// </summary>
    private void OnSaveBtnClick(GameObject sender)
    {
        LegionWarChangeFormationReq req = new LegionWarChangeFormationReq();
        req.legionId = legionID;
        req.formations = myTeams;

        ReturnBack(gameObject, delegate()
        {
            (SingletonBehaviour<UIController>.instance.uiManager as legionWarUIManager).ChangeFormation(req);
        });
    }

    /// <summary>
    /// Returns without sending anything, so edits exist only in this screen's myTeams.
    /// </summary>
    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, null);
    }
}
