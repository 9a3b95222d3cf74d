/*
 * Base component for UI windows. Public entry points forward to protected virtual hooks that
 * subclasses override, and navigation and dialogs are passed on to UIController.instance and
 * SysDelegate. A widget event arrives as a sender plus a method name, which is looked up on the
 * concrete subclass by reflection and invoked, with a no-op fallback when nothing matches.
 * Deactivation also releases cached resources through ClearGroup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using LocalUtils;

public class UIManager : MonoBehaviour
{
	//初始化的一些特殊方法.
	public bool ShowWindowAni;
	public bool BackWindowAni;
	public bool ShowShadow;		//显示背景.
	public bool resetTopWindow; //返回顶部面板
	/// <summary>
	/// When set, AfterEnable skips SysDelegate.BindValue.
	/// </summary>
	public bool hideTopWindow;	//隐藏上层界面
	public string dir = "Assets/Scripts/UI/";

	/// <summary>
	/// Unity calls Awake once when the object first becomes active, and subclasses put their setup
	/// in InitOther.
	/// </summary>
	void Awake ()
    {
		InitOther();
	}

	protected virtual void InitOther (){

	}
	public void doactive ()
    {
		DoActive ();
	}

	protected virtual void DoActive (){
	}

	//UI的资源组名. 如果有的话.
	protected virtual string groupName{
		// An empty name means deactive clears no cached group, so subclasses override this to name
		// theirs.
		get{
			return string.Empty;
		}
	}

	/// <summary>
	/// Always calls SysDelegate.clearStarResource, but clears the ObjectCache group only when
	/// InitBehaviour reports NeedSaveMem and groupName is non-empty. An override that skips base
	/// loses both steps.
	/// </summary>
	protected virtual void ClearGroup(){

		SysDelegate.clearStarResource ();
		if (SingletonBehaviour<InitBehaviour>.instance.NeedSaveMem && !String.IsNullOrEmpty(groupName)) {
			SingletonBehaviour<ObjectCache>.instance.ClearGroup (groupName, false);
		}
	}

	/// <summary>
	/// DeActive runs before ClearGroup; swapping them would release the group before the subclass
	/// cleanup runs.
	/// </summary>
	public void deactive (){
		DeActive ();
		ClearGroup();
	}

	protected virtual void DeActive (){
	}

	protected virtual void DoAfterEnable (){
	}

	public void AfterEnable (){
		if(!hideTopWindow)
			if(SysDelegate.BindValue != null)
				SysDelegate.BindValue ();

		DoAfterEnable ();

		DoAfterChangeWindow ();
	}

	/// <summary>
	/// Hands this window to SysDelegate.changeWindow only while SysDelegate.hasNewGuide reports a
	/// guide.
	/// </summary>
	protected virtual void DoAfterChangeWindow (){
		if(SysDelegate.hasNewGuide ()){
			SysDelegate.changeWindow (this);
		}
	}

	public void doEnable(){
		DoEnable ();
		UIDelegate.Reshow (gameObject); //添加Sprite后.
	}

	protected virtual void DoEnable (){
	}
    
    public virtual void doHide()
    {

	}

	public virtual void doUnhide(){

	}

	public void dodisable ()
    {
		DoDisable ();
	}

	protected virtual void DoDisable (){
	}

	/// <summary>
	/// Adds the name unless it is null, empty or already present, and Contains makes each add a
	/// linear scan.
	/// </summary>
	protected void AddAsset (List<string> assets, string asset){
		if(string.IsNullOrEmpty (asset)) return;
		if(!assets.Contains (asset)){
			assets.Add (asset);
		}
	}

	/// <summary>
	/// Applies the same rule to each name in turn, so duplicates within pars are also added only
	/// once.
	/// </summary>
	protected void AddAsset (List<string> assets, params string[] pars){
		for(int i = 0; i < pars.Length;i++){
			if (string.IsNullOrEmpty (pars[i])) continue;
			if(!assets.Contains (pars[i])){
				assets.Add (pars[i]);
			}
		}
	}
		

	public void ShowUI(){
		DoShowUI ();
	}

	/// <summary>
	/// The base only activates the window object, so an override that replaces it must activate it
	/// itself.
	/// </summary>
	protected virtual void DoShowUI (){
		if(!gameObject.activeSelf)
			gameObject.SetActive (true);
	}

	public void Show3D(){
		DoShow3D ();
	}

	protected virtual void DoShow3D (){
	
	}

	public void InitShow (object[] pars, Action onFinished){
		DoInitShow (pars, onFinished);
	}

	/// <summary>
	/// The base finishes at once by calling onFinished. An override must call onFinished itself, or
	/// whatever waits on it is never notified.
	/// </summary>
	protected virtual void DoInitShow (object[] pars, Action onFinished){
		if(onFinished != null) onFinished ();
	}

	/// <summary>
	/// Affects only the first BoxCollider that GetComponentInChildren finds on btn or its children,
	/// and a button without one is left as is.
	/// </summary>
	protected void EnableButton (GameObject btn){
		var col = btn.GetComponentInChildren<BoxCollider> ();
		if(col != null){
			col.enabled = true;
		}
	}

	protected void DisableButton (GameObject btn){
		var col = btn.GetComponentInChildren<BoxCollider> ();
		if(col != null){
			col.enabled = false;
		}
	}

	protected void HideGameObject (GameObject obj)
    {
		obj.SetActive (false);
	}

	protected void ShowGameObject (GameObject obj)
    {
		obj.SetActive (true);
	}


	protected void HideChildren (GameObject obj){
		Utils.SetChildrenActive (obj, false);
	}

	protected void ShowChildren (GameObject obj){
		Utils.SetChildrenActive (obj, true);
	}

	/// <summary>
	/// Each navigation call passes straight to UIController.instance, and this class keeps no
	/// navigation state.
	/// </summary>
	public void TransTo (GameObject sender, string windowName, object[] pars = null, bool before3D = false, Action onFinished = null){
		UIController.instance.TransTo (sender, windowName, pars, before3D, onFinished);
	}
	public void ShowWindow (GameObject sender, string windowName, object[] pars, bool before3D = false, Action onFinished = null){
		UIController.instance.ShowWindow (sender, windowName, pars, before3D, onFinished);
	}
    public void ChangeWindow(GameObject sender, string windowName, object[] pars, bool before3D = false, Action onFinished = null)
    {
        UIController.instance.ChangeWindow(sender, windowName, pars, before3D, onFinished);
    }

    public void ReturnBack (GameObject sender, Action onFinished = null)
    {
		UIController.instance.ReturnBack (sender, onFinished);
	}

    public void ReturnBack(GameObject sender, int level, Action onFinished = null)
    {
        UIController.instance.ReturnBack(sender, level, onFinished);
    }

    public void ReturnHome (GameObject sender, Action onFinished = null)
    {
		UIController.instance.ReturnHome (sender, onFinished);
	}

	virtual public void AfterReloadValue(){
	}

    public void ShowAlertView(string title, string content, string canceltitle,
        Action OnCancelClickMethod, string suretitle,
        Action OnSureClickMethod, bool is3DFX = false)
    {
        SysDelegate.showAlertView(title, content, canceltitle,
        OnCancelClickMethod, suretitle,
        OnSureClickMethod, is3DFX);
    }

    public void ShowWarning(string title, string content, string btntitle, Action OnBackClickMethod = null, bool is3DFX = false)
    {
        SysDelegate.showWarning(title, content, btntitle, OnBackClickMethod, is3DFX);
    }

    public void ShowBuyCountAlertView(string title, string content, int cost,
        string canceltitle, Action OnCancelClickMethod, string suretitle,
        Action OnSureClickMethod, bool is3DFX = false, string iconSpriteName = "ui_com_yuanbao1")
    {
        SysDelegate.showBuyCountAlertView(title, content, cost,
            canceltitle, OnCancelClickMethod, suretitle,
            OnSureClickMethod, is3DFX, iconSpriteName);
    }

    public void ShowWindowWithOthersHide(GameObject sender, string windowName, object[] pars, bool before3D = false, Action onFinished = null){
		UIController.instance.ShowWindowWithOthersHide (sender, windowName, pars, before3D, onFinished);
	}

    /// <summary>
    /// These fallbacks are non-virtual and empty, so an event with no matching method is silently
    /// dropped.
    /// </summary>
    protected void DoWhenNoMethod(object sender, string eventName){}
    protected void DoWhenNoMethod(object sender, string eventName, bool val) { }
    protected void DoWhenNoMethod(object sender, string eventName, string text) { }
    protected void DoWhenNoMethod(object sender, string eventName, KeyCode code) { }


    /// <summary>
    /// Finds eventName case-insensitively among public and non-public instance methods of the
    /// concrete type, so "onbuy" matches OnBuy. The sender is the only argument. GetMethod throws
    /// AmbiguousMatchException if the name is overloaded, and a handler with a different parameter
    /// list makes MethodInfo.Invoke throw.
    /// </summary>
    void Invoke(object sender, string eventName){
		var method = GetType().GetMethod(eventName, BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
		if(method != null)
			method.Invoke (this, new object[]{ sender });
        else
            DoWhenNoMethod(sender, eventName);
    }

    /// <summary>
    /// Uses the same lookup, but the handler must take two parameters, the sender and the bool.
    /// </summary>
    void Invoke(object sender, string eventName, bool val)
    {
        var method = GetType().GetMethod(eventName, BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        if (method != null)
            method.Invoke(this, new object[] { sender, val });
        else
            DoWhenNoMethod(sender, eventName, val);
    }

    void Invoke(object sender, string eventName, string text)
    {
        var method = GetType().GetMethod(eventName, BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        if (method != null)
            method.Invoke(this, new object[] { sender, text });
        else
            DoWhenNoMethod(sender, eventName, text);
    }

    void Invoke(object sender, string eventName, KeyCode code)
    {
        var method = GetType().GetMethod(eventName, BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        if (method != null)
            method.Invoke(this, new object[] { sender, code });
        else
            DoWhenNoMethod(sender, eventName, code);
    }


    //For popolistwithpanel
    public void OnItemClick(object val, string methodName)
    {
        // The value itself is passed as the sender, so the named handler receives val as its only
        // argument.
        Invoke(val, methodName);
    }

    //Call this when a button is poped up.
    public void OnSubmit (GameObject sender, string eventName){
        Invoke(sender, eventName);
    }
    /// <summary>
    /// The handler receives the sender and the selected flag.
    /// </summary>
    public void OnSelect(GameObject sender, string eventName, bool selected)
    {
        Invoke (sender, eventName, selected);
    }

    public void OnClick(GameObject sender, string eventName)
    {
        Invoke (sender, eventName);
    }

	public void OnDoubleClick(GameObject sender, string eventName){
        Invoke (sender, eventName);
	}

	public void OnHover(GameObject sender, string eventName){
        Invoke (sender, eventName);
	}

	public void OnLeave(GameObject sender, string eventName){
        Invoke (sender, eventName);
	}

	public void OnPress(GameObject sender, string eventName){
        Invoke (sender, eventName);
	}

	public void OnRelease(GameObject sender, string eventName){
        Invoke (sender, eventName);
	}

	public void OnInput (GameObject sender, string eventName, string text){
        Invoke(sender, eventName, text);

	}

	/// <summary>
	/// The KeyCode is boxed into the argument array, so the handler's second parameter must be
	/// KeyCode or object.
	/// </summary>
	public void OnKey (GameObject sender, string eventName, KeyCode keyCode){
        Invoke(sender, eventName, keyCode);
    }
}
