/*
 * Keeps a top bar of silver, gold, power and max-power labels in step with HttpWrapper's player
 * info, and routes its add buttons to purchase windows. Awake takes the labels, buttons and panel
 * from component containers by fixed index and subscribes to a message that triggers UpdateValue.
 * BindValue writes the first values. Later updates parse the label text back into numbers, so
 * increases count up over one second and decreases jump at once. Show and Hide move the object
 * between layers and start or stop a power refresh loop, and Hide also drops any callback bound
 * with BindUpdateOther. The Check methods gate spending and offer a purchase when funds fall
 * short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using LocalUtils.Animations;
using UnityEngine;

public sealed class TopWindowContent : SingletonBehaviour<TopWindowContent> {
	private UIPanel panel;

	private UILabel silver;
	private UILabel gold;
	private UILabel power;
	private UILabel maxPower;

	private OnClickWrapper onAddSilverClick;
	private OnClickWrapper onAddGoldClick;
	private OnClickWrapper onAddPowerClick;

    /// <summary>
    /// Extra refresh run after UpdateValue; BindUpdateOther sets it and Hide clears it, so it lasts
    /// for one showing.
    /// </summary>
    private Action onUpdateOther;

	protected override void Awake() {
		base.Awake();

		// The container lists must hold at least four labels, three click wrappers and one panel,
		// in this order; these indexes decide which label shows which value.
		var labels = GetComponent<UILabelContainer>().labels;
		var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		var panels = GetComponent<UIPanelContainer>().panels;
		
		silver = labels[0];
		gold = labels[1];
		power = labels[2];
		maxPower = labels[3];
		
		onAddSilverClick = onClickWrappers[0];
		onAddGoldClick = onClickWrappers[1];
		onAddPowerClick = onClickWrappers[2];
		
		panel = panels[0];

        // Any message with this id refreshes the bar and the bound extra callback; the matching
        // Unsubscribe in OnDestroy stops the centre from calling into a destroyed object.
        MsgCenterT<int>.instance.Subscribe(134, PlayerInfoChanged);
		
	}
	
	private void OnDestroy()
    {
        MsgCenterT<int>.instance.Unsubscribe(134, PlayerInfoChanged);
	}

    void PlayerInfoChanged(object obj)
    {
        UpdateValue();
    }

	/// <summary>
	/// Parks the bar on the hidden layer with all children active, so later Show calls only need to
	/// switch layers.
	/// </summary>
	public void Init() {
        gameObject.SetLayer(LayerManager.NoShow);
		gameObject.SetChildrenActive(true);
	}
	
	/// <summary>
	/// Chooses whether the bar draws before or after the 3D UI layer; depth is the calling window's
	/// depth.
	/// </summary>
	public void Show(bool before3D, int depth)
    {
		if (before3D)
        {
			Show(LayerManager.Before3DUILayer, depth);
		}
        else
        {
			Show(LayerManager.After3DUILayer, depth);
		}
	}

	private void Show(int layer, int depth)
    {
        gameObject.SetLayer(layer);
		MarkChangedHelper.ResetAnchor(gameObject);
		// One below the caller's depth, so the bar's panel sorts just under that window.
		panel.depth = depth - 1;
        UpdateValueWithOutOther();
        // Unity can only start coroutines on an active object; starting by name lets Hide stop the
        // same loop with StopCoroutine("powerAdd").
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("powerAdd");
        }
	}

	public void Hide()
    {
        // Cleared first so that a later message-driven UpdateValue does not call back into a
        // window that has closed.
        onUpdateOther = null;
        gameObject.SetLayer(LayerManager.NoShow);
        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("powerAdd");
        }
	}

    public void BindUpdateOther(Action updateOther)
    {
        onUpdateOther = updateOther;
    }

    private void setPowerText()
    {
        var MyInfo = HttpWrapper.instance.PlayerInfo;
        // Power above the maximum is wrapped in an NGUI colour tag: 8 characters before the number
        // and the 3-character [-] after it, which the Substring(8, Length - 11) calls elsewhere
        // strip off again.
        if (MyInfo.power > MyInfo.maxPower)
        {
            power.text = "[58E3FF]" + MyInfo.power + "[-]";
        }
        else
        {
            power.text = MyInfo.power.ToString();
        }

    }

	/// <summary>
	/// Writes every value without animation and hooks up the three add buttons; it must run before
	/// any update path, since those paths parse the label text as numbers.
	/// </summary>
	public void BindValue()
    {

        var MyInfo = HttpWrapper.instance.PlayerInfo;
		silver.text = MyInfo.silver.ToString();
		gold.text = MyInfo.gold.ToString();
        setPowerText();
        maxPower.text = MyInfo.maxPower.ToString();

		onAddSilverClick.onClick = AddSilver;
		onAddGoldClick.onClick = AddGold;
		onAddPowerClick.onClick = AddPower;
	}

    
    /// <summary>
    /// Refreshes the bar and then the optional bound callback; the purchase windows receive this
    /// method as their completion action.
    /// </summary>
    public void UpdateValue()
    {
        UpdateValueWithOutOther();
        if (onUpdateOther != null)
        {
            onUpdateOther();
        }
    }

    public void UpdateValueWithOutOther()
    {
        var MyInfo = HttpWrapper.instance.PlayerInfo;
        // Only rises animate, and only while the bar is active; a drop, an equal value or an
        // inactive bar sets the text directly.
        if (MyInfo.silver > long.Parse(silver.text) && gameObject.activeInHierarchy)
        {
            StartCoroutine(AddCount(silver, MyInfo.silver));
        }
        else
        {
            silver.text = MyInfo.silver.ToString();
        }

        if (MyInfo.gold > int.Parse(gold.text) && gameObject.activeInHierarchy)
        {
            StartCoroutine(AddCount(gold, MyInfo.gold));
        }
        else
        {
            gold.text = MyInfo.gold.ToString();
        }

        string tempPowerText = power.text;
        if (tempPowerText.Contains("["))
        {
            // Example: "[58E3FF]120[-]" has length 14, so Substring(8, 3) yields "120".
            tempPowerText = tempPowerText.Substring(8, tempPowerText.Length - 11);
        }
        if (MyInfo.power > int.Parse(tempPowerText) && gameObject.activeInHierarchy)
        {
            string powerColor = null;
            // The colour follows the old shown value, so the count-up keeps the current tint; the
            // onFinished call to setPowerText then applies the tint the final value needs.
            if (int.Parse(tempPowerText) > MyInfo.maxPower)
            {
                powerColor = "[58E3FF]";
            }
            StartCoroutine(AddCount(power, MyInfo.power, powerColor, () => { setPowerText(); }));
        }
        else
        {
            setPowerText();
        }

        if (MyInfo.maxPower > int.Parse(maxPower.text) && gameObject.activeInHierarchy)
        {
            StartCoroutine(AddCount(maxPower, MyInfo.maxPower));
        }
        else
        {
            maxPower.text = MyInfo.maxPower.ToString();
        }

    }

    /// <summary>
    /// Gold-only version of the same rule, for callers that changed nothing else.
    /// </summary>
    public void UpdateGold()
    {
        var MyInfo = HttpWrapper.instance.PlayerInfo;
        if (MyInfo.gold > int.Parse(gold.text) && gameObject.activeInHierarchy)
        {
            StartCoroutine(AddCount(gold, MyInfo.gold));
        }
        else
        {
            gold.text = MyInfo.gold.ToString();
        }
    }

    /// <summary>
    /// Counts a label from its shown number up to finalCount over one second of real time, so the
    /// game's time scale does not affect it.
    /// </summary>
    IEnumerator AddCount(UILabel lb, long finalCount, string color = null, Action onFinished = null)
    {
        const float duration = 1f;
        float currentTime = Time.realtimeSinceStartup;
        var currentCountStr = lb.text;
        if (currentCountStr.Contains("["))
        {
            currentCountStr = currentCountStr.Substring(8, currentCountStr.Length - 11);
        }
        long currentCount = long.Parse(currentCountStr);
        float p;
        float t;
        while (Time.realtimeSinceStartup - currentTime < duration)
        {
            t = (Time.realtimeSinceStartup - currentTime) / duration;
            // t is the elapsed fraction clamped to 0..1, and the result is floored at the start
            // value so the shown number never dips below where it began; with a linear ramp from
            // 100 to 200, half a second in gives t = 0.5 and shows 150.
            p = MyTween.Linear(currentCount, finalCount, Mathf.Clamp01(t));
            if (p < currentCount)
            {
                p = currentCount;
            }
            if (string.IsNullOrEmpty(color))
            {
                lb.text = ((long)p).ToString();
            }else{
                lb.text = color + ((long)p).ToString() + "[-]";
            }
            yield return null;
        }
        // The loop can end before t reaches 1, so the exact final value and tint are written after
        // it.
        if (string.IsNullOrEmpty(color))
        {
            lb.text = finalCount.ToString();
        }else
        {
            lb.text = color + finalCount.ToString() + "[-]";
        }
        if (onFinished != null)
        {
            onFinished();
        }
        
    }
	
	/// <summary>
	/// Loops while power is below the maximum; each pass waits, then rewrites the power label from
	/// player info without changing any value itself.
	/// </summary>
	IEnumerator powerAdd () {
        var MyInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        while (MyInfo.power < MyInfo.maxPower)
        {
            TimeSpan t = TimeSpan.FromMilliseconds((double)HttpWrapper.instance.NextPowerTime);
            // t.Seconds is only the seconds component of the span, so 90000 ms waits 30 seconds
            // and a span under one second waits zero.
            yield return new WaitForSeconds(t.Seconds);
            setPowerText();
        }
	}
	
	public void AddSilver(GameObject sender)
    {
        // A failed status check ends the click with no window opened.
        if (!CheckStatusHelper.CheckAddSilver())
        {
            return;
        }
        Action action = UpdateValue;
        // UpdateValue travels to the purchase window inside the parameters array so the bar can
        // refresh after buying.
        SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_buysilver", new object[] { action }, true);
    }

    public void AddPower(GameObject sender)
    {
        Action action = UpdateValue;
        SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_buypower", new object[] { action }, true);
    }

    public void AddGold(GameObject sender)
    {
        // With third-party payment the SDK receives server and player details and no window opens;
        // otherwise the in-game pay window gets UpdateValue as its refresh.
        if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
        {
            var mHttpWrapper = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.pay(
                mHttpWrapper.serverDbName,
                mHttpWrapper.serverName,
                mHttpWrapper.PlayerInfo.playerId,
                mHttpWrapper.PlayerInfo.nickName,
                mHttpWrapper.PlayerInfo.Level,
                mHttpWrapper.PlayerInfo.VipLevel);
        }
        else
        {
            Action action = UpdateValue;
            SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pay", new object[] { action }, true);
        }

    }

    public void VIPRight(GameObject sender)
    {
        Action action = UpdateValue;
        // Same pay window as AddGold, with an extra true parameter after the refresh action.
        SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pay", new object[] { action, true }, true);
    }

    /// <summary>
    /// Returns true when current silver covers needSilver; otherwise it shows a buy prompt whose
    /// confirm runs AddSilver and returns false, so callers should stop their action. Example: 50
    /// silver with needSilver 80 prompts and returns false.
    /// </summary>
    public bool CheckSilver(int needSilver)
    {
        var loc = Localization.instance;
        if (HttpWrapper.instance.PlayerInfo.silver < needSilver)
        {
            SingletonBehaviour<UIController>.instance.uiManager.ShowAlertView(loc.Get("BuyTitle"),
                                                                              loc.Get("buy_silver"),
                                                                              loc.Get("cancel"),
                                                                              null,
                                                                              loc.Get("sure"),
                                                                              () => { AddSilver(this.gameObject); });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same rule as CheckSilver for gold; confirming goes through AddGold, so third-party payment
    /// applies here too.
    /// </summary>
    public bool CheckGold(int needGold)
    {
        var loc = Localization.instance;
        if (HttpWrapper.instance.PlayerInfo.gold < needGold)
        {
            SingletonBehaviour<UIController>.instance.uiManager.ShowAlertView(loc.Get("BuyTitle"),
                                                                              loc.Get("buy_gold"),
                                                                              loc.Get("cancel"),
                                                                              null,
                                                                              loc.Get("sure"),
                                                                              () => { AddGold(this.gameObject); });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same rule for power; confirming opens the power purchase window.
    /// </summary>
    public bool CheckPower(int needPower)
    {
        var loc = Localization.instance;
        if (HttpWrapper.instance.PlayerInfo.power < needPower)
        {
            SingletonBehaviour<UIController>.instance.uiManager.ShowAlertView(loc.Get("BuyTitle"),
                                                                              loc.Get("buy_power"),
                                                                              loc.Get("cancel"),
                                                                              null,
                                                                              loc.Get("sure"),
                                                                              () => { AddPower(this.gameObject); });
            return false;
        }
        return true;
    }
	
}
