/*
 * Places scene, model, weapon and effect objects under the UI3DManager's game object, and later
 * frees or recycles them. Scenes are created once, kept in UI3dSceneCache.scenes under their full
 * scene name, and reused by the ShowScene overloads. Each ShowScene overload starts a coroutine
 * that places the scene, rebinds lightmaps and waits one frame before CombineWithAni. Models and
 * equipment first gather a list of asset names, pass it to ObjectCache.CacheAssets, and build,
 * decorate and place the object inside the callback. Most of these calls cache into the UI3DGroup
 * group, which the recycle methods clear again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public sealed class UI3DHelper : SingletonBehaviour<UI3DHelper>
{
	public string UI3DGroup
	{
		get
		{
			return "UI3DGroup";
		}
	}

	public GameObject Root
	{
		get
		{
			return SingletonBehaviour<UI3DManager>.instance.gameObject;
		}
	}

	public void RecycleAll()
	{
		Transform transform = this.Root.transform;
		// The loop walks children from the last index down, so removing or reparenting a child
		// does not shift the indices still to be visited.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Transform child = transform.GetChild(i);
			// A child counts as a cached scene when its name matches a key in the scene
			// dictionary. Such a child goes back to ObjectCache and loses its entry, so the next
			// ShowScene creates it again; every other child is freed.
			if (SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(child.gameObject.name))
			{
				SingletonBehaviour<ObjectCache>.instance.Recycle(child.gameObject);
				SingletonBehaviour<UI3dSceneCache>.instance.scenes.Remove(child.gameObject.name);
			}
			else
			{
				LocalUtils.Utils.Free(child.gameObject);
			}
		}
		SingletonBehaviour<ObjectCache>.instance.ClearGroup(this.UI3DGroup, false);
	}

	/// <summary>
	/// Reparents obj under Root and then sets its world position, local rotation and local scale,
	/// so any rotation set before this call is replaced. A null obj is ignored.
	/// </summary>
	public void InitObj(GameObject obj, Vector3 pos, Vector3 rotate, Vector3 scale)
	{
		if (obj == null)
		{
			return;
		}
		obj.transform.parent = this.Root.transform;
		obj.transform.position = pos;
		obj.transform.localRotation = Quaternion.Euler(rotate);
		obj.transform.localScale = scale;
		LocalUtils.Utils.SetActive(obj, true);
	}

	private IEnumerator DoShowScene(string name, Vector3 pos, Vector3 rotate, List<string> lmNames)
	{
		string fullName = ResTableFullNameWrapper.GetSceneFullName(name);
		// After Load3DSence the key is present, so the indexer below does not throw. The stored
		// object can still be null if CreateObject gave no GameObject, and InitObj then does
		// nothing.
		if (!SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(fullName))
		{
			this.Load3DSence(name);
		}
		GameObject sceneobj = SingletonBehaviour<UI3dSceneCache>.instance.scenes[fullName];
		// Lightmaps from an earlier scene are cleared before binding. Binding happens only when
		// checkLightMapNames found at least one name.
		LightmapWrapper.Clear();
		this.InitObj(sceneobj, pos, rotate, Vector3.one);
		if (lmNames.Count > 0)
		{
			LightmapWrapper.Bind(lmNames);
		}
		// CombineWithAni runs one frame after the scene is placed.
		yield return null;
		LocalUtils.Utils.CombineWithAni(sceneobj);
		yield break;
	}

	public void ShowScene(string name, Vector3 pos, Vector3 rotate, List<string> lmNames)
	{
		base.StartCoroutine(this.DoShowScene(name, pos, rotate, lmNames));
	}

	protected void checkLightMapNames(string sceneName, List<string> lmNames)
	{
		// No names are added when lightmaps are disabled, and the scene then shows without
		// binding. Otherwise lightmap1 is added before lightmap2, and empty cells are skipped, so
		// the list holds zero, one or two names.
		if (!QualityManager.NoLightmap)
		{
			string sceneFullName = ResTableFullNameWrapper.GetSceneFullName(sceneName);
			IResTable resTable = ResTableContainer.Get("scene");
			string value = resTable.Get(sceneFullName, "lightmap1FullName");
			if (!string.IsNullOrEmpty(value))
			{
				lmNames.Add(value);
			}
			string value2 = resTable.Get(sceneFullName, "lightmap2FullName");
			if (!string.IsNullOrEmpty(value2))
			{
				lmNames.Add(value2);
			}
		}
	}

	public void ShowScene(string name, Vector3 pos, Vector3 rotate)
	{
		List<string> list = new List<string>();
		this.checkLightMapNames(name, list);
		base.StartCoroutine(this.DoShowScene(name, pos, rotate, list));
	}

	private IEnumerator DoShowScene(string name, Vector3 pos, Vector3 rotate, LightmapTime day)
	{
		string fullName = ResTableFullNameWrapper.GetSceneFullName(name);
		if (!SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(fullName))
		{
			this.Load3DSence(name);
		}
		GameObject sceneobj = SingletonBehaviour<UI3dSceneCache>.instance.scenes[fullName];
		LightmapWrapper.Clear();
		this.InitObj(sceneobj, pos, rotate, Vector3.one);
		// LightmapTime.None skips binding, so the scene keeps the cleared lightmap state.
		if (day != LightmapTime.None)
		{
			LightmapWrapper.Bind(sceneobj, day);
		}
		yield return null;
		LocalUtils.Utils.CombineWithAni(sceneobj);
		yield break;
	}

	public void ShowScene(string name, Vector3 pos, Vector3 rotate, LightmapTime day)
	{
		base.StartCoroutine(this.DoShowScene(name, pos, rotate, day));
	}

	public void Load3DSence(string name)
	{
		string sceneFullName = ResTableFullNameWrapper.GetSceneFullName(name);
		// Loading happens at most once for each full name; a repeated call finds the key and does
		// nothing.
		if (!SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(sceneFullName))
		{
			// If CreateObject returns something other than a GameObject, the as-cast gives null,
			// and null is stored under the key.
			GameObject value = SingletonBehaviour<ObjectCache>.instance.CreateObject(sceneFullName, false) as GameObject;
			SingletonBehaviour<UI3dSceneCache>.instance.scenes.Add(sceneFullName, value);
		}
	}

	public void RecycleAll3DModel()
	{
		Transform transform = this.Root.transform;
		int childCount = transform.childCount;
		for (int i = childCount - 1; i >= 0; i--)
		{
			Transform child = transform.GetChild(i);
			// Unlike RecycleAll, cached scenes are kept in place and only the other children are
			// freed.
			if (!SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(child.gameObject.name))
			{
				LocalUtils.Utils.Free(child.gameObject);
			}
		}
		SingletonBehaviour<ObjectCache>.instance.ClearGroup(this.UI3DGroup, false);
	}

	public void Recycle3DModel(string name)
	{
		string modFullName = ResTableFullNameWrapper.GetModFullName(name);
		// FindChild matches direct children of Root by name. A model that is not found is skipped,
		// but the group is still cleared.
		Transform transform = this.Root.transform.FindChild(modFullName);
		if (transform != null)
		{
			LocalUtils.Utils.Free(transform.gameObject);
		}
		SingletonBehaviour<ObjectCache>.instance.ClearGroup(this.UI3DGroup, false);
	}

	private IEnumerator DoLoad3DEquip(string weapon, Vector3 pos, Vector3 rotate, Vector3 scale, bool ispermanent, Action<GameObject> onFinished = null)
	{
		// Waits one frame before gathering assets.
		yield return null;
		List<string> tempassets = new List<string>();
		ModelWrapper.PrepareResOfEquip(weapon, tempassets);
		ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
		// The callback reads modFullName and matFullName from the equip_mod row, creates the
		// weapon on the Weapon layer, binds its material and places it through InitObj. onFinished
		// gets the created object.
		cache.CacheAssets(ispermanent, this.UI3DGroup, null, delegate()
		{
			IResTable resTable = ResTableContainer.Get("equip_mod");
			string value = resTable.Get(weapon, "modFullName");
			string value2 = resTable.Get(weapon, "matFullName");
			GameObject gameObject = SingletonBehaviour<ObjectCache>.instance.CreateObject(value, true) as GameObject;
			gameObject.transform.rotation = Quaternion.Euler(0f, -90f, 90f);
			gameObject.layer = LayerManager.Weapon;
			MatBinder.Decorate(gameObject, value2, true);
			this.InitObj(gameObject, pos, rotate, scale);
			if (onFinished != null)
			{
				onFinished(gameObject);
			}
		}, tempassets.ToArray());
		yield break;
	}

	public Vector3 Pos;
	public Vector3 Rotate;
	public Vector3 Scale;
	/// <summary>
	/// Maps a slot index to a model name. GetModel throws KeyNotFoundException for an index
	/// SetModel never stored.
	/// </summary>
	private readonly Dictionary<int, string> models = new Dictionary<int, string>();

	public void SetModel(int index, string name, bool ispermanent, bool isWuJiang, bool withShadow)
	{
		this.models[index] = name;
	}

	public string GetModel(int index)
	{
		return this.models[index];
	}

	/// <summary>
	/// Builds the cached equip model and places it at Pos, Rotate and Scale.
	/// </summary>
	public void Load3DModel_New(string weapon, bool isWuJiang, bool withShadow, string[] actionNames, bool ispermanent, Action<GameObject> onCreated, Action<GameObject> onFinished)
	{
		IResTable resTable = ResTableContainer.Get("equip_mod");
		// CreateObject is called here without a CacheAssets call first, and the default Rotate and
		// Scale fields are applied.
		GameObject gameObject = SingletonBehaviour<ObjectCache>.instance.CreateObject(resTable.Get(weapon, "modFullName"), true) as GameObject;
		gameObject.layer = LayerManager.Weapon;
		MatBinder.Decorate(gameObject, resTable.Get(weapon, "matFullName"), true);
		this.InitObj(gameObject, this.Pos, this.Rotate, this.Scale);
		if (onFinished != null)
		{
			onFinished(gameObject);
		}
	}

	public void Load3DEquip(string weapon, Vector3 pos, Vector3 rotate, Vector3 scale, bool ispermanent = false)
	{
		base.StartCoroutine(this.DoLoad3DEquip(weapon, pos, rotate, scale, ispermanent, delegate(GameObject obj)
		{
			if (obj != null)
			{
			}
		}));
	}

	public void AddAsset(string actionName, string fxName, string soundName, List<string> assets)
	{
		// fxName and soundName are added only when actionName is non-empty, so a state with no
		// action adds nothing.
		if (!string.IsNullOrEmpty(actionName))
		{
			this.AddAsset(assets, actionName);
			this.AddAsset(assets, fxName);
			this.AddAsset(assets, soundName);
		}
	}

	private void AniAsset(string characterName, string[] stateNames, List<string> assets)
	{
		IResTable resTable = ResTableContainer.Get("actor");
		// The actor row's job picks the state table rows. Each state name gives one action, one fx
		// and one sound full name.
		string job = resTable.Get(characterName, "job");
		for (int i = 0; i < stateNames.Length; i++)
		{
			string text = stateNames[i];
			string actionName = ResTableFullNameWrapper.GetResFullNameFromStateTbl(job, text, ResType.Action);
			string fxName = ResTableFullNameWrapper.GetResFullNameFromStateTbl(job, text, ResType.Fx);
			string soundName = ResTableFullNameWrapper.GetResFullNameFromStateTbl(job, text, ResType.Sound);
			this.AddAsset(actionName, fxName, soundName, assets);
		}
	}

	public void LoadWeaponFx(GameObject obj, string weaponName, string groupName, bool isPermanent)
	{
		// A weapon with no fxName gets no effect. An empty groupName falls back to UI3DGroup.
		string item = ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "fxName");
		if (string.IsNullOrEmpty(item))
		{
			return;
		}
		string group = groupName;
		if (string.IsNullOrEmpty(group))
		{
			group = this.UI3DGroup;
		}
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(isPermanent, group, null, delegate()
		{
			this.PlayLocal(item, obj.transform);
		}, new string[]
		{
			item
		});
	}

	public GameObject EquipWeapon(GameObject obj, int weaponHandType, string weapon, string assistWeapon, bool clear = true)
	{
		// Passes the UI3D group, non-permanent caching and clear set to true.
		return this.EquipWeapon(obj, this.UI3DGroup, weaponHandType, weapon, assistWeapon, false, true);
	}

	private IEnumerator DoLoadWeaponFx(WeaponBinder wb, WeaponBinder assistWeaponBinder, string groupName, string weapon, string assistWeapon, bool ispermanent)
	{
		// Runs one frame after the weapons are bound. Each non-empty name plays its fx on the
		// matching binder's object.
		yield return null;
		if (!string.IsNullOrEmpty(weapon))
		{
			SingletonBehaviour<UI3DHelper>.instance.LoadWeaponFx(wb.gameObject, weapon, groupName, ispermanent);
		}
		if (!string.IsNullOrEmpty(assistWeapon))
		{
			SingletonBehaviour<UI3DHelper>.instance.LoadWeaponFx(assistWeaponBinder.gameObject, assistWeapon, groupName, ispermanent);
		}
		yield break;
	}

	public GameObject EquipWeapon(GameObject obj, string groupName, int weaponHandType, string weapon, string assistWeapon, bool ispermanent, bool clear)
	{
		if (clear)
		{
			this.ClearWeapon(obj);
		}
		// Assets for the main and assist weapon go into one list, so a single CacheAssets call
		// covers both.
		List<string> list = new List<string>();
		if (!string.IsNullOrEmpty(weapon))
		{
			ModelWrapper.PrepareResOfEquip(weapon, list);
		}
		if (!string.IsNullOrEmpty(assistWeapon))
		{
			ModelWrapper.PrepareResOfEquip(assistWeapon, list);
		}
		WeaponBinder wb = null;
		WeaponBinder assistWeaponBinder = null;
		ObjectCache instance = SingletonBehaviour<ObjectCache>.instance;
		instance.CacheAssets(ispermanent, groupName, null, delegate()
		{
			if (!string.IsNullOrEmpty(weapon))
			{
				// weaponHandType 1 passes false as the third argument; any other value, for
				// example 2, passes true. The assist weapon always passes false.
				wb = ModelWrapper.EquipWeapon(obj, weapon, weaponHandType != 1);
			}
			if (!string.IsNullOrEmpty(assistWeapon))
			{
				assistWeaponBinder = ModelWrapper.EquipWeapon(obj, assistWeapon, false);
			}
			base.StartCoroutine(this.DoLoadWeaponFx(wb, assistWeaponBinder, groupName, weapon, assistWeapon, ispermanent));
		}, list.ToArray());
		// wb is set only if CacheAssets ran the callback before returning. Otherwise null is
		// returned even when a weapon is equipped later.
		if (wb != null)
		{
			return wb.gameObject;
		}
		return null;
	}

	public void AddAsset(List<string> assets, string asset)
	{
		// Empty names are skipped and duplicates are added only once, so for example adding "a",
		// "", "a" leaves ["a"]. Contains scans the list linearly.
		if (string.IsNullOrEmpty(asset))
		{
			return;
		}
		if (!assets.Contains(asset))
		{
			assets.Add(asset);
		}
	}

	public void ActionAniAsset(string wuJiang, string[] actions, List<string> assets)
	{
		for (int i = 0; i < actions.Length; i++)
		{
			// Each action name is adjusted to its full name before the dedup add.
			this.AddAsset(assets, ResTableFullNameWrapper.AjustActionFullName(actions[i]));
		}
	}

	public void DoLoad3DModel(string groupName, string name, int weaponHandType, string weapon, string assistWeapon, Vector3 pos, Vector3 rotate, Vector3 scale, bool ispermanent, string[] actionNames, Action<string, string[], List<string>> aniAsset, Action<GameObject> onFinished = null)
	{
		List<string> list = new List<string>();
		// The model's own assets are gathered first, then aniAsset appends animation assets to the
		// same list. Loading always caches into UI3DGroup.
		ModelWrapper.PrepareResOfModel(name, list, false);
		aniAsset.Invoke(name, actionNames, list);
		ObjectCache instance = SingletonBehaviour<ObjectCache>.instance;
		instance.CacheAssets(ispermanent, this.UI3DGroup, null, delegate()
		{
			// Inside the callback the model is created for camp A. Its weapons are equipped
			// through a nested CacheAssets, it gets a plane shadow 0.03 above it, and it is placed
			// before onFinished runs.
			GameObject gameObject = ModelWrapper.CreateModel3D(name, Soldier.CampType.A);
			this.EquipWeapon(gameObject, this.UI3DGroup, weaponHandType, weapon, assistWeapon, ispermanent, true);
			PlaneShadow.Decorate(gameObject, 0.03f);
			this.InitObj(gameObject, pos, rotate, scale);
			if (onFinished != null)
			{
				onFinished(gameObject);
			}
		}, list.ToArray());
	}

	public void SetPosition(GameObject obj, Vector3 pos)
	{
		if (obj != null)
		{
			obj.transform.position = pos;
			PlaneShadow component = obj.GetComponent<PlaneShadow>();
			if (component != null)
			{
				// Keeps the shadow 0.03 above the new y, the same offset DoLoad3DModel passes to
				// PlaneShadow.Decorate. For example, y 1.5 gives 1.53.
				component.ShadowHeight = pos.y + 0.03f;
			}
		}
	}

	public void Load3DAniModel(string name, int weaponHandType, string weapon, string assistWeapon, string aniName, Vector3 pos, Vector3 rotate, Vector3 scale, Action<GameObject> onFinished = null, bool ispermanent = false)
	{
		// The model is first placed at x -100 with the given y and z, and it moves to pos only
		// after its state is bound. For example, pos (2, 0, 5) loads at (-100, 0, 5) and then
		// moves to (2, 0, 5).
		Vector3 pos2 = new Vector3(-100f, pos.y, pos.z);
		this.DoLoad3DModel(this.UI3DGroup, name, weaponHandType, weapon, assistWeapon, pos2, rotate, scale, ispermanent, new string[]
		{
			aniName
		}, new Action<string, string[], List<string>>(this.AniAsset), delegate(GameObject obj)
		{
			if (obj != null)
			{
				AnimationBehaviour animationBehaviour = ModelWrapper.BindState(obj, 1, name, aniName, 0.1f);
				animationBehaviour.A(1, true, false);
				this.SetPosition(obj, pos);
				if (onFinished != null)
				{
					onFinished(obj);
				}
			}
		});
	}

	public void CheckWuJiangFxAssets(List<string> assets, string wuJiang, int star)
	{
		IResTable resTable = ResTableContainer.Get("wujiangfx");
		// The row key joins name and star, so a name hero with star 3 reads row hero_3. All seven
		// body columns are added, with empty cells skipped.
		if (resTable.HasKey(wuJiang + "_" + star.ToString()))
		{
			string[] row = resTable.GetRow(wuJiang + "_" + star.ToString(), new string[]
			{
				"head",
				"chest",
				"shoulderL",
				"shoulderR",
				"waist",
				"forearmL",
				"forearmR"
			});
			for (int i = 0; i < row.Length; i++)
			{
				this.AddAsset(assets, row[i]);
			}
		}
	}

	private void PlayLocal(string fxFullName, Transform parent)
	{
		GameObject gameObject = SingletonBehaviour<ObjectCache>.instance.CreateObject(fxFullName, false) as GameObject;
		// The created effect becomes a child of parent and is then activated.
		LocalUtils.Utils.MakeDirectRelation(gameObject.transform, parent);
		LocalUtils.Utils.SetActive(gameObject, true);
	}

	public void ShowWuJiangFx(GameObject obj, string wuJiang, int star)
	{
		// Existing fx_person_ objects are removed before new effects are attached, so repeated
		// calls do not stack them.
		this.clearWuJiangFx(obj);
		IResTable resTable = ResTableContainer.Get("wujiangfx");
		if (resTable.HasKey(wuJiang + "_" + star.ToString()))
		{
			string[] infos = resTable.GetRow(wuJiang + "_" + star.ToString(), new string[]
			{
				"head",
				"chest",
				"shoulderL",
				"shoulderR",
				"waist",
				"forearmL",
				"forearmR"
			});
			// Every transform in the hierarchy is tested, and at most one effect is attached per
			// transform. infos indices follow the column order: head, chest, shoulderL, shoulderR,
			// waist, forearmL, forearmR. Shoulders need an exact name, while the other bones match
			// by suffix, for example Spine1 for chest and Spine for waist.
			LocalUtils.Utils.Traverse(obj.transform, delegate(Transform trans)
			{
				string name = trans.name;
				if (name.EndsWith("Head") && !string.IsNullOrEmpty(infos[0]))
				{
					this.PlayLocal(infos[0], trans);
				}
				else if (name.EndsWith("Spine1") && !string.IsNullOrEmpty(infos[1]))
				{
					this.PlayLocal(infos[1], trans);
				}
				else if (name.Equals("ShoulderL") && !string.IsNullOrEmpty(infos[2]))
				{
					this.PlayLocal(infos[2], trans);
				}
				else if (name.Equals("ShoulderR") && !string.IsNullOrEmpty(infos[3]))
				{
					this.PlayLocal(infos[3], trans);
				}
				else if (name.EndsWith("Spine") && !string.IsNullOrEmpty(infos[4]))
				{
					this.PlayLocal(infos[4], trans);
				}
				else if (name.EndsWith("L Forearm") && !string.IsNullOrEmpty(infos[5]))
				{
					this.PlayLocal(infos[5], trans);
				}
				else if (name.EndsWith("R Forearm") && !string.IsNullOrEmpty(infos[6]))
				{
					this.PlayLocal(infos[6], trans);
				}
			});
		}
	}

	public void LoadWuJiangFx(GameObject obj, string name, int star, string groupName = "")
	{
		List<string> list = new List<string>();
		this.CheckWuJiangFxAssets(list, name, star);
		// A star with no row, or a row with only empty cells, gives an empty list and loads
		// nothing. An empty groupName falls back to UI3DGroup.
		if (list.Count == 0)
		{
			return;
		}
		string text = groupName;
		if (string.IsNullOrEmpty(text))
		{
			text = this.UI3DGroup;
		}
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, text, null, delegate()
		{
			this.ShowWuJiangFx(obj, name, star);
		}, list.ToArray());
	}

	public void clearWuJiangFx(GameObject obj)
	{
		LocalUtils.Utils.Traverse(obj.transform, delegate(Transform trans)
		{
			string name = trans.name;
			if (name.StartsWith("fx_person_"))
			{
				// Object.Destroy is deferred to the end of the frame, so destroying during the
				// traversal does not change the hierarchy while it is walked.
				UnityEngine.Object.Destroy(trans.gameObject);
			}
		});
	}

	public void ClearWeapon(GameObject obj)
	{
		LocalUtils.Utils.Traverse(obj.transform, delegate(Transform trans)
		{
			string name = trans.name;
			// Only children of the PropL and PropR transforms are destroyed; the prop transforms
			// stay. Enumerating trans while destroying works because the destruction is deferred.
			if (name.Equals("PropL") || name.Equals("PropR"))
			{
				foreach (object obj2 in trans)
				{
					Transform transform = (Transform)obj2;
					UnityEngine.Object.Destroy(transform.gameObject);
				}
			}
		});
	}
}
