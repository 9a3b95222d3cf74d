/*
 * Drives one shared modal dialog with two layouts: a plain message, and a purchase prompt with a
 * cost and a currency icon. Each Show call clears the close callback, raises the dialog through
 * DoShow, fills one layout, and then BindBtn stores the callbacks and places the buttons. Every
 * click hides the children through DoHide before running its stored callback, and the background
 * and close buttons share the close callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public sealed class AlertView : SingletonBehaviour<AlertView>
{
	private UILabel title;
	private OnClickWrapper sureBtn;
	private OnClickWrapper cancelBtn;
	private OnClickWrapper backgroundBtn;
	private OnClickWrapper closeBtn;
	private GameObject normalContent;
	private GameObject buyCountContent;
	private UILabel normalHint;
	private UISprite shadow;
	private UILabel buyCountHint;
	private UILabel costLabel;
	private UISprite typeIcon;
	private Action OnSureClickMethod;
	private Action OnCancelClickMethod;
	private Action OnCloseClickMethod;
	
	protected override void Awake() 
	{
		base.Awake();
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<OnClickWrapper> clicks = GetComponent<OnClickContainer>().onClickWrappers;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        // Widgets are taken from the container lists by position, so the order of labels, clicks
        // and objects in the inspector must match these indexes.
        title = labels[0];
		normalHint = labels[1];
		buyCountHint = labels[2];
		costLabel = labels[3];
		sureBtn = clicks[0];
		cancelBtn = clicks[1];
		backgroundBtn = clicks[2];
		closeBtn = clicks[3];
		normalContent = pars[0];
		buyCountContent = pars[1];
		shadow = pars[2].GetComponent<UISprite>();
		typeIcon = pars[3].GetComponent<UISprite>();
        sureBtn.onClick = OnSureClick;
        cancelBtn.onClick = OnCancelClick;
		backgroundBtn.onClick = OnBackgroundClick;
        closeBtn.onClick = OnCloseClick;
    }
    
    void OnBackgroundClick(GameObject sender)
    {
        OnCloseClick(sender);
    }
    
    //仅仅只有一个确定按钮的警告
    public void ShowWarning(string title, string content, string suretitle,Action OnSureClickMethod,bool is3DFX = false)
    {
        // ShowAlertView clears OnCloseClickMethod, so the close callback has to be assigned after
        // that call.
        ShowAlertView(title,content,string.Empty,null,suretitle,OnSureClickMethod,is3DFX);
		//所有情况下，点击关闭按钮都调用OnSureClickMethod
		this.OnCloseClickMethod = OnSureClickMethod;
    }
    
    public void ShowAlertView(string title, string content, string canceltitle, Action OnCancelClickMethod, 
		string suretitle,Action OnSureClickMethod, bool is3DFX = false)
    {
		// This is cleared on every show so that a close callback left over from an earlier warning
		// cannot fire for this dialog.
		OnCloseClickMethod = null;
		DoShow(is3DFX);
		this.title.text = title;
		normalContent.SetActive(true);
		buyCountContent.SetActive(false);
		normalHint.text = content;
		// Text that is 310 wide or more after assignment is boxed into a fixed 310 by 100 area
		// anchored top-left at x -155, so it spans -155 to 155. Shorter text sizes to its content
		// and is centred horizontally, keeping its height.
		if(normalHint.width >= 310)
		{
			normalHint.gameObject.transform.localPosition = new Vector3(-155f, 170f, 0f);
			normalHint.overflowMethod = UILabel.Overflow.ShrinkContent;
			normalHint.width = 310;
			normalHint.height = 100;
			normalHint.pivot = UIWidget.Pivot.TopLeft;
		}
		else
		{
			normalHint.overflowMethod = UILabel.Overflow.ResizeFreely;
			normalHint.pivot = UIWidget.Pivot.Center;
			normalHint.transform.localPosition = new Vector3(0f, normalHint.transform.localPosition.y, 0f);
		}
		BindBtn(canceltitle, OnCancelClickMethod, suretitle, OnSureClickMethod);
    }
	
	public void ShowBuyCountAlertView(string title, string content, int cost, string canceltitle, Action OnCancelClickMethod, 
		string suretitle,Action OnSureClickMethod, bool is3DFX = false, string iconSpriteName = "ui_com_yuanbao1")
    {
		OnCloseClickMethod = null;
		DoShow(is3DFX);
		this.title.text = title;
		normalContent.SetActive(false);
		buyCountContent.SetActive(true);
		buyCountHint.color = new Color(89f / 255f, 252f / 255f, 159f / 255f);
		buyCountHint.text = content;
		costLabel.text = cost.ToString();
		costLabel.color = new Color(89f / 255f, 252f / 255f, 159f / 255f);
		typeIcon.spriteName = iconSpriteName;
		typeIcon.MakePixelPerfect();
		
		BindBtn(canceltitle, OnCancelClickMethod, suretitle, OnSureClickMethod);
    }
	
	private void BindBtn(string canceltitle, Action OnCancelClickMethod, string suretitle, Action OnSureClickMethod)
	{
		//先将按钮都设置为显示的
		cancelBtn.gameObject.SetActive(true);
		sureBtn.gameObject.SetActive(true);

		UILabel temp = cancelBtn.GetComponentInChildren<UILabel>();
		if (temp != null)
		{
			temp.text = canceltitle;
		}
		
		temp = sureBtn.GetComponentInChildren<UILabel>();
		if (temp != null)
		{
			temp.text = suretitle;
		}
		
		this.OnCancelClickMethod = OnCancelClickMethod;
		this.OnSureClickMethod = OnSureClickMethod;
		
		//设置cancelBtn和sureBtn的位置
		Vector3 temppos = cancelBtn.transform.localPosition;
		// A button is hidden only when its title is empty and its callback is null. The sure
		// button is checked first, so if neither button is given, only the cancel button remains,
		// centred at x 0.
		if (string.IsNullOrEmpty(suretitle) && this.OnSureClickMethod == null)
		{
			//如果只有取消
			sureBtn.gameObject.SetActive(false);
			cancelBtn.transform.localPosition = new Vector3(0,temppos.y,temppos.z);
		}
		else if (string.IsNullOrEmpty(canceltitle) && this.OnCancelClickMethod == null)
		{
			//如果只有确定
			cancelBtn.gameObject.SetActive(false);
			sureBtn.transform.localPosition = new Vector3(0,temppos.y,temppos.z);
		}
		else
		{
			// When both buttons show, they sit symmetrically at x -80 and 80 and share the cancel
			// button's original y and z.
			cancelBtn.transform.localPosition = new Vector3(-80,temppos.y,temppos.z);
			sureBtn.transform.localPosition = new Vector3(80,temppos.y,temppos.z);
		}
	}
	
	private void DoShow(bool is3DFX)
	{
		//这里如果gameobject是激活的话 GetComponentsInChildren是没有正确的执行
		//所以，所以这里将gameObject取消激活了 从而保证 GetComponentsInChildren能够拿到
		//全部的组件
        gameObject.SetActive(false);
		// Placing every panel 80 above the controller's depth offset draws the dialog over the UI
		// that is currently open. Inactive panels are included so that every nested panel gets the
		// same depth.
		int depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset() + 80;
		foreach (var item in gameObject.GetComponentsInChildren<UIPanel>(true))
		{
			item.depth = depth;
		}
		// On the 3D effect layer the dimming shadow is dropped by zeroing its alpha; on the normal
		// layer it shows fully.
		if (is3DFX)
		{
			LocalUtils.Utils.SetLayer(this.gameObject, LayerManager.UI3DFxLayer);
			shadow.alpha = 0f;
		}
		else
		{
			LocalUtils.Utils.SetLayer(this.gameObject, LayerManager.Before3DUILayer);
			shadow.alpha = 1f;
		}
		
        gameObject.SetActive(true);
		//遍历子节点 让子节点都显示
		foreach (Transform item in transform)
		{
			// The children must be re-enabled here because DoHide deactivates them instead of the
			// root.
			LocalUtils.Utils.SetActive(item.gameObject, true);
		}		
		
		MarkChangedHelper.Reshow(gameObject);
		//防止外面调用这个的时候 改变了锚点 然后把他放到一个未知的地方
		MarkChangedHelper.ResetAnchor(gameObject);
    }
	
    private void DoHide() 
	{
		//遍历子节点 让子节点都隐藏
		//因为这个东西是单例的 所以 不能隐藏整个 只能隐藏子节点
		foreach (Transform item in transform)
		{
			item.gameObject.SetActive(false);
		}
    }
    
    private void OnCancelClick(GameObject sender) 
	{
        // The dialog is hidden before the callback runs. If the callback opens another alert,
        // DoShow reactivates the children, and hiding afterwards would undo that.
        DoHide();
		if (OnCancelClickMethod != null) 
		{
			OnCancelClickMethod();
		}
    }

    private void OnSureClick(GameObject sender) 
	{
        DoHide();
		if (OnSureClickMethod != null) 
		{
			OnSureClickMethod();
		}
    }
	
	private void OnCloseClick(GameObject sender) 
	{
        DoHide();
        if (OnCloseClickMethod != null)
        {
            OnCloseClickMethod();
        }
    }
}
