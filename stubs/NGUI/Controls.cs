// Stand-in for the NGUI UI kit: event delegates, controls (UIButton, UIButtonScale, UIInput, UIProgressBar,
// UISlider, UIToggle) and UICamera, which delivers the input queued in UnityEngine.EngineLoop.input:
// the first enabled UICamera takes every queued event in its Update. A "click" on an active object whose
// collider is enabled (UICamera raycasts colliders) sends it OnPress(true), OnPress(false) and OnClick as NGUI does
// (SendMessage to all its components); a "type" sets the object's UIInput.value (firing onChange) and submits it;
// a "drag" by delta goes to the scroll view that holds the object, as its UIDragScrollView hands a finger's drag on.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (m != null) m.Invoke(target, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null) list[i].Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}

public class UIButton : UIWidgetContainer
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// A button without a collider counts as enabled while the component is.
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return enabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	protected string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (mValue == v) return;
			mValue = v;
			if (label != null) label.text = v;
			EventDelegate.Execute(onChange);
		}
	}

	public void Submit()
	{
		if (NGUITools.GetActive(this)) EventDelegate.Execute(onSubmit);
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public FillDirection fillDirection = FillDirection.LeftToRight;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected float mValue = 1f;

	// 0 to 1; with numberOfSteps above 1 it snaps to one of that many evenly spaced values.
	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			float before = this.value;
			mValue = v;
			if (before != this.value && NGUITools.GetActive(this)) EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIToggle : UIWidgetContainer
{
	public bool value;

	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UICamera : MonoBehaviour
{
	public enum EventType { World, UI }

	public EventType eventType = EventType.UI;
	public int eventReceiverMask = -1;
	static readonly List<UICamera> list = new List<UICamera>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Update()
	{
		list.RemoveAll(c => c == null);
		if (list.Count == 0 || list[0] != this) return;
		while (EngineLoop.input.Count > 0) Deliver(EngineLoop.input.Dequeue());
	}

	static void Deliver(InputEvent e)
	{
		GameObject go = e.target;
		if (go == null || !go.activeInHierarchy) return;
		if (e.kind == "click")
		{
			Collider col = go.GetComponent<Collider>();
			if (col == null || !col.enabled) return;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else if (e.kind == "type")
		{
			UIInput input = go.GetComponent<UIInput>();
			if (input == null) return;
			input.value = e.text;
			input.Submit();
		}
		else if (e.kind == "drag")
		{
			UIScrollView sv = NGUITools.FindInParents<UIScrollView>(go);
			if (sv != null) sv.Drag(e.delta);
		}
	}
}
