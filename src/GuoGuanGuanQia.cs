/*
 * Binds one GuanQia entry to its view. Awake takes the effect, click wrapper, label, icon sprite
 * and name backing object from the first slot of each container on the same GameObject, and
 * BindValue then fills them from the table row keyed by the GuanQia number. Entries above current
 * hide their name. The entry equal to current shows the enabled icon and plays the effect, and
 * every other entry shows the disabled icon. Clicks hand the bound info to the callback given to
 * BindValue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class GuoGuanGuanQia : MonoBehaviour
{
    UI3DFX fx3d;
    OnClickWrapper clickWrapper;

    UILabel guanQiaName;
    UISprite icon;
    GameObject nameDi;

    GuoGuanGuanQiaInfo info;

    int current;
    System.Action<GuoGuanGuanQiaInfo> doClickGuanQia;

    void Awake()
    {
        List<UI3DFX> fxs = GetComponent<UI3DFxContainer>().ui3dFx;
        fx3d = fxs[0];
        List<OnClickWrapper> wrapper = GetComponent<OnClickContainer>().onClickWrappers;
        clickWrapper = wrapper[0];
        clickWrapper.onClick = OnClickEvent;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        guanQiaName = labels[0];
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        icon = sprites[0];
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        nameDi = pars[0];
    }

    void OnClickEvent(GameObject obj)
    {
        if (doClickGuanQia != null)
        {
            doClickGuanQia(this.info);
        }
    }

    /// <summary>
    /// Waits one frame before playing the effect.
    /// </summary>
    IEnumerator ShowFx()
    {
        yield return null;
        fx3d.Play(null);
    }

    public void BindValue(GuoGuanGuanQiaInfo guanqiaInfo, int cur, System.Action<GuoGuanGuanQiaInfo> doClick)
    {
        this.info = guanqiaInfo;
        this.current = cur;
        this.doClickGuanQia = doClick;
        IResTable tbl = ResTableContainer.Get(GuoGuanTbl.tblName);
        // The indices used below follow the order of the requested columns: 0 is enableicon, 1 is
        // disableicon and 2 is title.
        string[] guanQiaInfo = tbl.GetRow(info.GuanQia.ToString(), new string[] {GuoGuanTbl.enableicon, GuoGuanTbl.disableicon, GuoGuanTbl.title});
        guanQiaName.text = guanQiaInfo[2];
        if (info.GuanQia > current)
        {
            guanQiaName.gameObject.SetActive(false);
            nameDi.SetActive(false);
        }
        else
        {
            guanQiaName.gameObject.SetActive(true);
            nameDi.SetActive(true);
        }

        // With current 3, entry 3 shows its name, the enabled icon and the effect. Entry 2 shows
        // its name with the disabled icon, and entry 4 hides its name and shows the disabled icon.
        if (current == info.GuanQia)
        {            
            StartCoroutine(ShowFx());
            icon.spriteName = guanQiaInfo[0];
        }
        else
        {
            fx3d.Stop();
            icon.spriteName = guanQiaInfo[1];
        }

        icon.MakePixelPerfect();
    }
    
}
