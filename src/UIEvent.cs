/*
 * Listens for UI event messages sent to its GameObject and forwards only the kind chosen by
 * trigger to the matching SysDelegate callback. Each handler returns at once if the component is
 * disabled, plays soundName through SysDelegate.playUISound when it is set, then passes the
 * GameObject and EventName to the delegate. EventName is built from the GameObject's name, so
 * receivers tell sources apart by object name. Hover/leave and press/release each share one
 * handler and are split by its bool argument.
 */
using UnityEngine;

/// <summary>
/// Forwards UI events to the shared event delegates.
/// </summary>

public sealed class UIEvent : MonoBehaviour
{
	/// <summary>Type of event that will be forwarded by this listener.</summary>

	public Trigger trigger = Trigger.OnClick;
	
	/// <summary>
	/// type of the trigger
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// These four triggers have no handler here, and EventName gives only the bare object name
		/// for them.
		/// </summary>
		OnReturnHome,
		OnReturnBack,
		OnTransTo,
		OnShowWindow,
		// ngui event
		OnSubmit,
		OnSelect,
		OnClick,
		OnDoubleClick,
		OnHover,
		OnLeave,
		OnPress,
		OnRelease,
		OnInput,
		OnKey,
	}

	// Name of the screen.
	public string WindowName;
    public string soundName;
	/// <summary>
	/// Falls back to the GameObject's name when WindowName is null or empty.
	/// </summary>
	string CheckWindowName {
		get {
			if (string.IsNullOrEmpty(WindowName))
				return this.gameObject.name;
			return WindowName;
		}
	}

	/// <summary>
	/// Combines the object name with the trigger; for example, trigger OnClick on an object named
	/// "Start" yields "OnStartClick".
	/// </summary>
	public string EventName {
		get {
			switch (trigger) {
			case Trigger.OnSubmit :
				return "On" + this.gameObject.name + "Submit";
			case Trigger.OnSelect :
				return "On" + this.gameObject.name + "Select";
			case Trigger.OnClick :
				return "On" + this.gameObject.name + "Click";
			case Trigger.OnDoubleClick :
				return "On" + this.gameObject.name + "DoubleClick";
			case Trigger.OnHover :
				return "On" + this.gameObject.name + "Hover";
			case Trigger.OnLeave :
				return "On" + this.gameObject.name + "Leave";
			case Trigger.OnPress :
				return "On" + this.gameObject.name + "Press";
			case Trigger.OnRelease :
				return "On" + this.gameObject.name + "Release";
			case Trigger.OnInput :
				return "On" + this.gameObject.name + "Input";
			case Trigger.OnKey :
				return "On" + this.gameObject.name + "Key";
			// Reached by OnReturnHome, OnReturnBack, OnTransTo and OnShowWindow.
			default :
				return this.gameObject.name;
			}
		}
	}
	
	/// <summary>
	/// Hover event listener.
	/// </summary>
	
	void OnHover (bool isOver)
	{
        // Unity can still deliver messages to a disabled component, so this check is what lets
        // disabling it silence forwarding.
        if (!this.enabled)
            return;
		// Only isOver true counts for OnHover and only false counts for OnLeave, so one component
		// forwards just one half of the pair.
		if (trigger == Trigger.OnHover && isOver == true)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            SysDelegate.OnHover(this.gameObject, EventName);
		}
		else if (trigger == Trigger.OnLeave && !isOver)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            SysDelegate.OnLeave(this.gameObject, EventName);
		}
	}
	
	/// <summary>
	/// Press event listener.
	/// </summary>
	
	void OnPress (bool isPressed)
	{
        if (!this.enabled)
            return;
		// As with hover, a true press fires OnPress and a false one fires OnRelease, depending on
		// the trigger.
		if (trigger == Trigger.OnPress && isPressed == true)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            SysDelegate.OnPress(this.gameObject, EventName);
		}
		else if (trigger == Trigger.OnRelease && !isPressed)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            SysDelegate.OnRelease(this.gameObject, EventName);
		}
	}
	
	/// <summary>
	/// Click event listener.
	/// </summary>
	
	public void OnClick ()
	{
        if (!this.enabled)
            return;
		if (trigger == Trigger.OnClick )
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            // hideFloatHint is null-checked because it may be unassigned; it runs before the click
            // is dispatched, so any floating hint is hidden first.
            if(SysDelegate.hideFloatHint != null)
                SysDelegate.hideFloatHint();
            SysDelegate.OnClick(this.gameObject, EventName);
		}
	}

	void OnSubmit ()
	{
        if (!this.enabled)
            return;
		if (trigger == Trigger.OnSubmit)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            SysDelegate.OnSubmit(this.gameObject, EventName);
		}
	}

	void OnDoubleClick ()
	{
        if (!this.enabled)
            return;
		if (trigger == Trigger.OnDoubleClick)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            SysDelegate.OnDoubleClick(this.gameObject, EventName);
		}
	}
	
	void OnSelect(bool selected)
	{
        if (!this.enabled)
            return;
		if (trigger == Trigger.OnSelect)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            // Unlike hover and press, both selection and deselection are forwarded, with the state
            // passed along.
            SysDelegate.OnSelect(this.gameObject, EventName, selected);
		}
	}

	void OnInput(string text)
	{
        if (!this.enabled) 
            return;
		if(trigger == Trigger.OnInput)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            // The entered text goes to the receiver unchanged.
            SysDelegate.OnInput(this.gameObject, EventName, text);
		}
	}

	void OnKey(KeyCode key)
	{
        if (!this.enabled)
            return;
		if(trigger == Trigger.OnKey)
		{
            if (!string.IsNullOrEmpty(this.soundName))
                SysDelegate.playUISound(this.soundName);
            // The key that raised the event is passed through so the receiver can tell which one
            // it was.
            SysDelegate.OnKey(this.gameObject, EventName, key);
		}
	}
}
