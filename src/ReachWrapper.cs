/*
 * Reports network reachability on Android by calling static methods of a Java helper class, and
 * keeps itself alive across scene loads.
 */
using System;
using UnityEngine;

public sealed class ReachWrapper : SingletonBehaviour<ReachWrapper>
{
	protected override void Awake()
	{
		base.Awake();
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		// reachHelper is assigned only here, so the properties below need Start to have run.
		this.reachHelper = new AndroidJavaClass("com.DrasaVan.Reachability.ReachHelper");
		this.reachHelper.CallStatic("Init", new object[]
		{
			"www.baidu.com"
		});
		this.reachHelper.CallStatic("Broadcast", new object[0]);
	}

	private void OnDestroy()
	{
	}

	public bool IsInternetReachable
	{
		get
		{
			// Each read makes a fresh call into Java, and any positive int counts as true.
			return this.reachHelper.CallStatic<int>("IsInternetReachable", new object[0]) > 0;
		}
	}

	public bool IsWiFi
	{
		get
		{
			return this.reachHelper.CallStatic<int>("IsWiFi", new object[0]) > 0;
		}
	}

	public bool IsMobile
	{
		get
		{
			return this.reachHelper.CallStatic<int>("IsMobile", new object[0]) > 0;
		}
	}

	private AndroidJavaClass reachHelper;
}
