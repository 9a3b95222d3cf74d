/*
 * Shows a popup with two text pages, a notice and an activity text, switched by a page table.
 * InitOther takes the label, title sprite, page table and scroll view from container components by
 * index and hooks OnPageChanged to the page table. DoInitShow stores the two texts and an optional
 * close callback from pars, fills the label through BindValue, then asks the page table to check
 * page 2. OnPageChanged swaps the text and title sprite, resizes the label's collider to the new
 * text and resets the scroll. A background click closes the window and then runs the stored
 * callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class noticeUIManager: UIManager
{
    /// <summary>
    /// NGUI colour markup: {0} receives the text and [-] ends the colour, so every text shown here
    /// uses one colour.
    /// </summary>
    private const string FormatString = "[333333]{0}[-]";

    public UILabel content;

    public UIScrollView scrollView;

    private Action onCloseAction = null;

    private string notice = null;
    
    private string activity = null;
    
    private UISprite title;

    private UIPageTable pageTable;
    
    protected override void InitOther()
    {
        hideTopWindow = true;
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        // The container lists are read by fixed index, so the order set up on the prefab decides
        // which label, sprite and page table are used.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        content = labels[0];
        title = GetComponent<UISpriteContainer>().sprites[0];
        pageTable = GetComponent<UIPageTableContainer>().pageTables[0];
        // Set here so the callback is in place before DoInitShow calls pageTable.Check.
        pageTable.doOnShow = OnPageChanged;

        scrollView = GetComponent<GameObjectContainer>().pars[0].GetComponent<UIScrollView>();
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        //如果关闭通知
        if (!SingletonBehaviour<GenSDKHelper>.instance.loadValue<bool>("showNotice", true))
        {
            Transform notice1 = pageTable.transform.FindChild("notice");
            if(notice1 != null)
                notice1.gameObject.SetActive(false);
            Transform notice2 = pageTable.transform.FindChild("activity");
            if(notice2 != null)
                notice2.gameObject.SetActive(false);
        }

        // With fewer than two parameters the fields keep whatever an earlier show stored, because
        // nothing else resets them.
        if (pars != null && pars.Length >= 2)
        {
            this.notice = (string)pars[0];
            this.activity = (string)pars[1];
        }

        if (pars != null && pars.Length >= 3)
        {
            // A non-null third parameter that is not an Action throws InvalidCastException here.
            this.onCloseAction = (Action)pars[2];
        }

        BindValue();

        pageTable.Check(2);//先尝试显示活动界面
        
        if (onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// Index 1 selects the notice and any other index selects the activity text; a null text
    /// formats to an empty coloured tag.
    /// </summary>
    void OnPageChanged(int index, GameObject target)
    {
        if (index == 1)
        {
            content.text = string.Format(FormatString, notice);
            //设置标题
            title.spriteName = "ui_com_ziti_gonggao";
            title.MakePixelPerfect();
        }
        else
        {
            content.text = string.Format(FormatString, activity);
            //设置标题
            title.spriteName = "ui_com_ziti_huodong";
            title.MakePixelPerfect();
        }

        // The first BoxCollider on the label or its children is resized to the label; with width
        // 400 and height 300 the size is (400,300,0) and the centre is (200,-150), so the box
        // extends right and down from the label's origin.
        BoxCollider content_boxCollider = content.GetComponentInChildren<BoxCollider>();
        content_boxCollider.size = new Vector3(content.width, content.height);
        content_boxCollider.center = new Vector3(content.width / 2f, -content.height / 2f);

        // Called after the text and collider change so the new page is shown from the scroll
        // view's starting position.
        scrollView.ResetPosition();
    }
    
    /// <summary>
    /// Uses the stored notice and falls back to ResourceManager.LoadNotice when the notice is null
    /// or empty; unlike OnPageChanged it leaves the title and scroll position alone.
    /// </summary>
    public void BindValue()
    {
        if (!string.IsNullOrEmpty(notice))
        {
            content.text = string.Format(FormatString, notice);
        } else
        {
            content.text = string.Format(FormatString, SingletonBehaviour<ResourceManager>.instance.LoadNotice());
        }

        BoxCollider content_boxCollider = content.GetComponentInChildren<BoxCollider>();
        content_boxCollider.size = new Vector3(content.width, content.height);
        content_boxCollider.center = new Vector3(content.width / 2f, -content.height / 2f);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        // The callback is checked for null when ReturnBack runs it, so a window shown without a
        // third parameter closes normally.
        ReturnBack(sender, () =>
        {
            if (onCloseAction != null)
            {
                onCloseAction();
            }
        });
    }
    
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    protected override string groupName
    {
        get
        {
            return "notice";
        }
    }
}
