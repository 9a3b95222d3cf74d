/*
 * Shows a list of fight records. FightRecordItem binds one FightRecord to labels, sprites and
 * objects that Awake takes from container components. FightRecordList tells ListBase which prefab
 * and item component to use, and copies IsRank and a localized unit string into each item before
 * the base binding runs. DoBindValue has two modes. Rank mode shows a rank change only for an
 * attacking win with a positive change or for a defending loss with a nonzero change. Point mode
 * shows any nonzero change, pointing its arrow by sign. The hurt marker is placed last because its
 * position depends on the revenge button.
 */
using System;
using UnityEngine;

public sealed class FightRecordItem : ListItemBase<FightRecord>
{
    /// <summary>
    /// The container indices are fixed slots: labels 0 to 4, sprites 0 and 1, objects 0 and 1,
    /// click wrappers 0 and 1. Reordering the container entries on the GameObject would bind the
    /// wrong widgets.
    /// </summary>
    void Awake()
    {
        var labels = GetComponent<UILabelContainer> ().labels;
        var pars = GetComponent<GameObjectContainer> ().pars;
        var exts = GetComponent<UISpriteContainer>().sprites;
        var onClickWrappers = GetComponent<OnClickContainer> ().onClickWrappers;
        this.onDetailClick = onClickWrappers [0]; 
        this.onBtnClick = onClickWrappers [1];
        this.playerName = labels [0]; 
        this.level = labels [1]; 
        this.desp = labels [2];
        this.result = labels [3]; 
        this.changeValue = labels [4];
        this.resultIcon = exts [0];
        this.changeValueIcon = exts [1];
        this.revengeObj = pars [0];
        this.hurtObj = pars [1];
    }

    public UILabel playerName;

    public UILabel level;

    public UILabel desp;

    public UILabel result;

    public UILabel changeValue;

    public UISprite resultIcon;

    public UISprite changeValueIcon;

    public GameObject revengeObj;

    public GameObject hurtObj;

    /// <summary>
    /// Both values are pushed in by FightRecordList.BindValue. ChangeStr is the argument given to
    /// the pvprecordrankchange and pvprecordranknotchange format strings.
    /// </summary>
    public bool IsRank{ get; set; }
    public string ChangeStr{ get; set; }
    protected override void DoBindValue (FightRecord val)
    {
        var localization = Localization.instance;
        playerName.text = val.oppInfo.playerName;
        level.text = StarHelper.LevelFormat(val.oppInfo.level);
        desp.text = val.time;
        // Rank mode starts here. Only two outcomes show a change value: an attacking win with
        // rankChange above 0, and a defending loss with rankChange other than 0.
        if (IsRank) {
            if (val.win) {
                resultIcon.spriteName = "ui_com_hubao_icon_sheng01";
                if (val.myChanllenge) {
                    if (val.rankChange > 0) {
                        changeValueIcon.gameObject.SetActive (true);
                        // Turns the arrow sprite 70 degrees about z for this case. The
                        // defending-loss case below uses -90 degrees.
                        changeValueIcon.transform.localRotation = Quaternion.Euler (0, 0, 70);
                        changeValue.text = val.rankChange.ToString ();
                        result.text = localization.Get ("pvprecordattack") + localization.Get ("pvprecordwin") + string.Format (localization.Get ("pvprecordrankchange"), ChangeStr);
                    } else {
                        changeValueIcon.gameObject.SetActive (false);
                        changeValue.text = string.Empty;
                        result.text = localization.Get ("pvprecordattack") + localization.Get ("pvprecordwin") + string.Format (localization.Get ("pvprecordranknotchange"), ChangeStr);
                    }
                } else {
                    changeValueIcon.gameObject.SetActive (false);
                    changeValue.text = string.Empty;
                    result.text = localization.Get ("pvprecorddefend") + localization.Get ("pvprecordwin") + string.Format (localization.Get ("pvprecordranknotchange"), ChangeStr);
                }
                // No win offers revenge in rank mode.
                revengeObj.SetActive (false);
            } else {
                resultIcon.spriteName = "ui_com_hubao_icon_bai01";
                if (val.myChanllenge) {
                    changeValueIcon.gameObject.SetActive (false);
                    changeValue.text = string.Empty;
                    result.text = localization.Get ("pvprecordattack") + localization.Get ("pvprecordlose") + string.Format (localization.Get ("pvprecordranknotchange"), ChangeStr);
                    revengeObj.SetActive (false);
                } else {
                    // A defending loss with no rank change shows no value and offers no revenge.
                    if (val.rankChange == 0) {
                        changeValueIcon.gameObject.SetActive (false);
                        changeValue.text = string.Empty;
                        result.text = localization.Get ("pvprecorddefend") + localization.Get ("pvprecordlose") + string.Format (localization.Get ("pvprecordranknotchange"), ChangeStr);
                        revengeObj.SetActive (false);
                    } else {
                        changeValueIcon.gameObject.SetActive (true);
                        changeValueIcon.transform.localRotation = Quaternion.Euler (0, 0, -90);
                        changeValue.text = val.rankChange.ToString ();
                        result.text = localization.Get ("pvprecorddefend") + localization.Get ("pvprecordlose") + string.Format (localization.Get ("pvprecordrankchange"), ChangeStr);
                        // Revenge is offered only for a defending loss that changed rank and has
                        // not been revenged yet.
                        revengeObj.SetActive (!val.revenged);
                    }
                }
            }
        } else {
            // Point mode never offers revenge. resultstr joins the attack or defend prefix with
            // the win or lose word, and the change text is appended below.
            revengeObj.SetActive (false);
            string resultstr = string.Empty;
            if (val.win) {
                resultIcon.spriteName = "ui_com_hubao_icon_sheng01";
                if (val.myChanllenge) {
                    resultstr = localization.Get ("pvprecordattack") + localization.Get ("pvprecordwin");
                } else {
                    resultstr = localization.Get ("pvprecorddefend") + localization.Get ("pvprecordwin");
                }
            } else {
                resultIcon.spriteName = "ui_com_hubao_icon_bai01";
                if (val.myChanllenge) {
                    resultstr = localization.Get ("pvprecordattack") + localization.Get ("pvprecordlose");
                } else {
                    resultstr = localization.Get ("pvprecorddefend") + localization.Get ("pvprecordlose");
                }
            }
            // Any nonzero change is shown, and the label holds its magnitude. For example, -12
            // displays "12" with the arrow at -90 degrees, and 5 displays "5" at 90 degrees.
            if (val.rankChange != 0) {
                changeValueIcon.gameObject.SetActive (true);
                result.text = resultstr + string.Format (localization.Get ("pvprecordrankchange"), ChangeStr);
                if (val.rankChange > 0) {
                    changeValueIcon.transform.localRotation = Quaternion.Euler (0, 0, 90);
                    changeValue.text = val.rankChange.ToString ();
                } else {
                    changeValueIcon.transform.localRotation = Quaternion.Euler (0, 0, -90);
                    changeValue.text = (-val.rankChange).ToString ();
                }
            } else {
                changeValueIcon.gameObject.SetActive (false);
                changeValue.text = string.Empty;
                result.text = resultstr + string.Format (localization.Get ("pvprecordranknotchange"), ChangeStr);
            }
        }
        // The hurt marker is hidden when there are no hurt records. Otherwise it sits at (-115,
        // 25) while revenge is visible and at (-115, 0) when it is not. Every branch above sets
        // revengeObj first, so this must stay after them.
        if (val.hurtRecords.Count == 0) {
            hurtObj.SetActive (false);
        } else {
            hurtObj.SetActive (true);
            hurtObj.transform.localPosition = revengeObj.activeSelf ? new Vector2 (-115, 25) : new Vector2 (-115, 0);
        }
        // Resizes the result sprite to the native size of whichever sprite was just assigned.
        resultIcon.MakePixelPerfect ();
        // The final description puts the time and the opponent name into the attack or defend
        // format, depending on who started the fight.
        if (val.myChanllenge) {
            desp.text = string.Format (localization.Get ("pvprecordattackdesp"), val.time, val.oppInfo.playerName);
        } else {
            desp.text = string.Format (localization.Get ("pvprecorddefenddesp"), val.time, val.oppInfo.playerName);
        }
    }
}

public sealed class FightRecordList : ListBase<FightRecord>
{
    protected override string PrefabName {
        get {
            return "ui_item_fightrecord";
        }

    }

    protected override Type ItemType {
        get {
            return typeof(FightRecordItem);
        }

    }

    /// <summary>
    /// Copied into each item at bind time. Changing it later has no effect on items that are
    /// already bound until they are bound again.
    /// </summary>
    public bool IsRank{ get; set; }

    protected override void BindValue (FightRecord val, GameObject obj)
    {
        var item = obj.GetComponent<FightRecordItem>();
        item.IsRank = IsRank;
        // Rank mode uses the pvprecord_rank unit and point mode uses pvprecord_point. Both values
        // are assigned before base.BindValue so the item already holds them when the base binding
        // runs.
        item.ChangeStr = Localization.instance.Get(IsRank ? "pvprecord_rank" : "pvprecord_point");
        base.BindValue (val, obj);
    }
}
