/*
 * Window listing the QunXiong daguans, built on UIManager's lifecycle hooks. InitOther wires
 * widgets by fixed container index. DoInitShow loads the QunXiongInitPB through HttpWrapper,
 * caches assets, then binds each daguan prop before signalling that it has finished. Clicking a
 * locked daguan shows a rule panel with its description and pooled drops; clicking any other
 * daguan opens the xiaoguan window with that daguan. DoEnable creates a dedicated 3D camera once,
 * and DeActive destroys it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class qunxiongUIManager : UIManager
{
	public List<QunXiongDaGuanProp> daGuanProps;
	public GameObject rulePanel;
	public UILabel desp;
	public DropItemList itemList;
	public RecommendWuJiangView recommendWuJiangView;

	private QunXiongInitPB myInitPB;
	private GameObject cfwCam;
	private Camera main3DCamera;
	private GameObject ruleObj;

	protected override string groupName
	{
		get
		{
			return "QunXiong";
		}
	}

	protected override void InitOther()
	{
		resetTopWindow = true;

		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;

		// Exactly four props exist. LoadDaguans and the OnDaGuanNClick handlers index this list
		// and the loaded daguans by position, so the data may hold at most four daguans, and each
		// handler needs its index to exist.
		daGuanProps = new List<QunXiongDaGuanProp> {
			pars[0].AddComponent<QunXiongDaGuanProp>(),
			pars[1].AddComponent<QunXiongDaGuanProp>(),
			pars[2].AddComponent<QunXiongDaGuanProp>(),
			pars[3].AddComponent<QunXiongDaGuanProp>()
		};
		rulePanel = pars[4];
		desp = labels[0];
		itemList = pars[5].AddComponent<DropItemList>();
		recommendWuJiangView = pars[6].AddComponent<RecommendWuJiangView>();
	}

	protected override void DoInitShow(object[] pars, System.Action onFinished)
	{
		// myInitPB is set only inside this callback, so LoadDaguans and every click handler depend
		// on the response having arrived first.
		SingletonBehaviour<HttpWrapper>.instance.LoadQunXiongInfo(pb =>
		{
			myInitPB = pb;

			List<string> ress;
			ress = new List<string> {
				"ui_item_drop"
			};
			// Once ui_item_drop is cached, the rule panel is hidden and the daguans are bound.
			// onFinished runs only after that, and the rule dialog opens last.
			SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
			{
				rulePanel.SetActive(false);

				HuoDongBottomView.Show(gameObject.GetComponentInChildren<UIPanel>().gameObject, EHuoDongType.QunXiong);

				LoadDaguans();

				recommendWuJiangView.BindValue("qunxiong");

				if(onFinished != null)
				{
					onFinished();
				}

				RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.QunXiong, null);
			}, ress.ToArray());
		}, null);
	}

	protected override void DoShow3D()
	{
	}

	/// <summary>
	/// Destroys the camera made in DoEnable and clears the field, so the next DoEnable builds a new
	/// one.
	/// </summary>
	protected override void DeActive()
	{
		Destroy(cfwCam);
		cfwCam = null;

		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
	}

	protected override void DoEnable()
	{
		base.DoEnable();

		// The camera is created only when none exists. It clears depth only, so it draws over
		// lower-depth cameras, and it renders just the Default, Body and Weapon layers.
		if(cfwCam == null)
		{
			cfwCam = new GameObject("QunXiongCam");

			main3DCamera = cfwCam.AddComponent<Camera>();
			main3DCamera.clearFlags = CameraClearFlags.Depth;
			main3DCamera.depth = 2f;
			main3DCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
			main3DCamera.fieldOfView = 30f;
			main3DCamera.nearClipPlane = 0.01f;
			main3DCamera.farClipPlane = 300f;
			main3DCamera.transform.localPosition = new Vector3(2.6f, 1.2f, 3.6f);
			main3DCamera.transform.localRotation = Quaternion.Euler(0, -49f, 0);
			main3DCamera.orthographic = false;
		}

		SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
	}

	protected override void DoActive()
	{
		SingletonBehaviour<BattleCamera>.instance.E();
	}

	private void LoadDaguans()
	{
		for(int i = 0; i < myInitPB.daGuans.Count; i++)
		{
			QunXiongDaGuanAll daguanAll = myInitPB.daGuans[i];

			// Each daguan binds to the prop at the same index.
			daGuanProps[i].BindValue(daguanAll.info);
		}
	}

	private void OnDaGuanClick(QunXiongDaGuanAll daguan)
	{
		if(daguan.info.islocked)
		{
			rulePanel.SetActive(true);

			IResTable t = ResTableContainer.Get(QunXiongTbl.QunXiong_tbl);

			desp.text = t.Get(QunXiongTbl.GetDaGuanKey(daguan.info.id), QunXiongTbl.QunXiong_desp);

			List<string> itemNames = new List<string>();

			foreach(QunXiongXiaoGuanInfo xiaoguan in daguan.xiaoguans)
			{
				foreach(string item in xiaoguan.dropItems)
				{
					// Any drop name containing "[" is shown as item_tongyongcailiao1, and
					// duplicates are dropped in first-seen order. For example, drops "a", "x[1]",
					// "a", "y[2]" give "a", "item_tongyongcailiao1".
					string itemNameNew = !item.Contains("[") ? item : "item_tongyongcailiao1";

					if(!itemNames.Contains(itemNameNew))
					{
						itemNames.Add(itemNameNew);
					}
				}
			}

			itemList.UpdateList(itemNames, 0);
			itemList.Reposition();

			MarkChangedHelper.Reshow(rulePanel);
		}
		else
		{
			// Passes the whole QunXiongDaGuanAll, so the xiaoguan window receives the xiaoguan
			// list as well.
			ShowWindow(gameObject, "ui_win_qunxiongxiaoguan", new object[]{daguan}, true, null);
		}
	}

	/// <summary>
	/// Each of these four handlers is fixed to one position in the loaded daguan list.
	/// </summary>
	private void OnDaGuan0Click(GameObject sender)
	{
		OnDaGuanClick(myInitPB.daGuans[0]);
	}

	private void OnDaGuan1Click(GameObject sender)
	{
		OnDaGuanClick(myInitPB.daGuans[1]);
	}

	private void OnDaGuan2Click(GameObject sender)
	{
		OnDaGuanClick(myInitPB.daGuans[2]);
	}

	private void OnDaGuan3Click(GameObject sender)
	{
		OnDaGuanClick(myInitPB.daGuans[3]);
	}

	private void OnRulerStretchClick(GameObject sender)
	{
		rulePanel.SetActive(false);
	}

	private void OnRulerCloseBtnClick(GameObject sender)
	{
		rulePanel.SetActive(false);
	}

	private void OnRuleClick(GameObject sender)
	{
		// The callback stores the GameObject the rule view reports, and the next click passes that
		// object back in.
		RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.QunXiong, delegate(GameObject o)
		{
			ruleObj = o;
		});
	}

	/// <summary>
	/// ruleObj is set only by OnRuleClick's callback, so that must have run first.
	/// </summary>
	private void OnRuleCloseClick(GameObject sender)
	{
		ruleObj.SetActive(false);
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(sender, null);
	}

	/// <summary>
	/// Returns the prop of the first unlocked daguan in list order, or null when every daguan is
	/// locked.
	/// </summary>
	private GameObject CheckGuanQiaObj()
	{
		for(int i = 0; i < myInitPB.daGuans.Count; i++)
		{
			QunXiongDaGuanAll daguan = myInitPB.daGuans[i];

			if(!daguan.info.islocked)
			{
				return daGuanProps[i].gameObject;
			}
		}

		return null;
	}

	private bool ShowHint(GameObject obj)
	{
		Transform ruleDialog = gameObject.transform.Find("ui_win_ruledialog");

		// False while a child named ui_win_ruledialog exists and is active, otherwise true.
		return !(ruleDialog != null && ruleDialog.gameObject.activeSelf);
	}
}
