/*
 * Shows one zone row with its number, name, localized status and a check marker. Awake wires the
 * labels, checkObj and onBtnClick by their position in the containers. DoBindValue hides the
 * content of blank entries, which have a negative zoneId and which CanClickBtn refuses. afterCheck
 * recolors the labels when the check state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class RightZoneProp : CheckedItemBase<ZoneStatus> {

    public UILabel zoneNum;
    public UILabel zoneName;
    public UILabel zoneStatus;
    public GameObject obj;

    void Awake() {

        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<OnClickWrapper> onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;

        zoneNum = labels[0];
        zoneName = labels[1];
        zoneStatus = labels[2];
        obj = pars[0];
        checkObj = pars[1];
        onBtnClick = onClickWrappers[0];
    }

    public override bool CanClickBtn() {
        // 空白项不可选
        return Value.zoneId >= 0;
    }

    protected override void afterCheck(bool isChecked) {
        // Status codes 1 and 5 make the status label green, 2 blue, and 3 and 4 red; any other
        // code leaves its color unchanged.
        int value = Value.status;
        switch (value) {
            case 1:
                zoneStatus.color = new Color(0x43 / 255F, 0xf3 / 255f, 0x60 / 255f);
                break;
            case 2:
                zoneStatus.color = new Color(0x00 / 255f, 0xd2 / 255f, 0xff / 255f);
                break;
            case 3:
                zoneStatus.color = new Color(0xf3 / 255f, 0x33 / 255f, 0x51 / 255f);
                break;
            case 4:
                zoneStatus.color = new Color(0xf3 / 255f, 0x33 / 255f, 0x51 / 255f);
                break;
            case 5:
                zoneStatus.color = new Color(0x43 / 255f, 0xf3 / 255f, 0x60 / 255f);
                break;
            default:
                break;
        }
        // Checked rows draw the number and name in a dark color (18, 36, 42 out of 255), and
        // unchecked rows in light green.
        if (isChecked) {
            zoneNum.color = zoneName.color = new Color((1 / 255f) * 18, (1 / 255f) * 36, (1 / 255f) * 42);
        } else {
            zoneNum.color = zoneName.color = new Color(0x43 / 255f, 255 / 255f, 0xa3 / 255f);
        }
    }

    protected override void DoBindValue(ZoneStatus val) {
        base.DoBindValue(val);
        if (val.zoneId < 0) {
            obj.SetActive(false);
        } else {
            obj.SetActive(true);
            // The zone id fills the localized format. The status text key is ZoneStatus_ plus the
            // code, so status 2 reads ZoneStatus_2.
            zoneNum.text = string.Format(Localization.instance.Get("start_zoneformat"), val.zoneId);
            zoneName.text = val.chName;
            zoneStatus.text = Localization.instance.Get("ZoneStatus_" + val.status);
        }
    }
}
