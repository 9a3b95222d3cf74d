using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

/// <summary>
/// 3D 武将模型: 准备资源, 从 ObjectCache 创建模型并绑定材质, 装备武器, 绑定动作.
/// </summary>
public static class ModelWrapper
{
	/// <summary>
	/// Hand nodes the weapons hang on. A model without them gets an empty node of that name, so
	/// the main and the off-hand weapon still hang apart.
	/// </summary>
	public const string RightHand = "PropR";
	public const string LeftHand = "PropL";

	private static readonly string[] partSuffixes = { "_all", "_head", "_body" };
	private static readonly string[] partMatCols = { ResTableContainer.allMatFullName, ResTableContainer.headMatFullName, ResTableContainer.bodyMatFullName };

	public static void PrepareResOfModel(string name, List<string> assets, bool withActions)
	{
		string modFullName = ResTableFullNameWrapper.GetModFullName(name);
		AssetHelper.AddAsset(assets, modFullName);
		IResTable modTbl = ResTableContainer.GetResTable(ResTableContainer.actor_mod);
		for (int i = 0; i < partMatCols.Length; i++)
		{
			AssetHelper.AddAsset(assets, modTbl.Get(modFullName, partMatCols[i]));
		}
		if (withActions)
		{
			string job = ResTableContainer.GetResTable(ResTableContainer.actor).Get(name, ResTableContainer.job);
			foreach (string action in ResTableFullNameWrapper.GetResFullNamesFromStateTbl(job, ResType.Action))
			{
				AssetHelper.AddAsset(assets, action);
			}
		}
	}

	public static void PrepareResOfEquip(string weapon, List<string> assets)
	{
		IResTable resTbl = ResTableContainer.GetResTable(ResTableContainer.equip_mod);
		AssetHelper.AddAsset(assets, resTbl.Get(weapon, ResTableContainer.tequip_mod_modFullName));
		AssetHelper.AddAsset(assets, resTbl.Get(weapon, ResTableContainer.matFullName));
	}

	/// <summary>
	/// The model's parts (names ending in _all, _head, _body) take the camp's body layer and their
	/// material from the actor_mod table.
	/// </summary>
	public static GameObject CreateModel3D(string name, Soldier.CampType camp = Soldier.CampType.A)
	{
		string modFullName = ResTableFullNameWrapper.GetModFullName(name);
		GameObject model = (GameObject)SingletonBehaviour<ObjectCache>.instance.CreateObject(modFullName, true);
		IResTable modTbl = ResTableContainer.GetResTable(ResTableContainer.actor_mod);
		for (int i = 0; i < partSuffixes.Length; i++)
		{
			string suffix = partSuffixes[i];
			Transform part = Utils.Find(model.transform, childName => childName.EndsWith(suffix));
			if (part == null)
			{
				continue;
			}
			part.gameObject.layer = LayerManager.GetBodyLayer(camp);
			string mat = modTbl.Get(modFullName, partMatCols[i]);
			if (!string.IsNullOrEmpty(mat))
			{
				MatBinder.Decorate(part.gameObject, mat, true);
			}
		}
		return model;
	}

	public static WeaponBinder EquipWeapon(GameObject model, string weapon, bool offHand)
	{
		return WeaponBinder.Decorate(Hand(model, offHand), weapon, Soldier.CampType.A);
	}

	public static WeaponBinder EquipWeapon(GameObject model, WeaponData weapon, bool offHand, Soldier.CampType camp, bool withCollider)
	{
		return WeaponBinder.Decorate(Hand(model, offHand), weapon, camp, withCollider);
	}

	private static GameObject Hand(GameObject model, bool offHand)
	{
		string handName = offHand ? LeftHand : RightHand;
		Transform hand = Utils.Find(model.transform, handName);
		if (hand == null)
		{
			hand = new GameObject(handName).transform;
			Utils.MakeDirectRelation(hand, model.transform);
			hand.gameObject.layer = model.layer;
		}
		return hand.gameObject;
	}

	/// <summary>
	/// Binds the action clip actionFullName ("@..." as cached by ObjectCache) under id.
	/// </summary>
	public static AnimationBehaviour BindAni(GameObject model, int id, string actionFullName, float speed = 0.1f)
	{
		AnimationBehaviour ani = Animated(model);
		ani.Add(id, actionFullName, speed);
		return ani;
	}

	/// <summary>
	/// An imported model carries an Animation for its clips; a placeholder model gets one here.
	/// </summary>
	private static AnimationBehaviour Animated(GameObject model)
	{
		Utils.GetOrAddComponent<Animation>(model);
		return AnimationBehaviour.CheckComponent(model);
	}

	/// <summary>
	/// Binds under id the action and effect that the character's job state table gives for state.
	/// </summary>
	public static AnimationBehaviour BindState(GameObject model, int id, string name, string state, float speed)
	{
		string job = ResTableContainer.GetResTable(ResTableContainer.actor).Get(name, ResTableContainer.job);
		string action = ResTableFullNameWrapper.GetResFullNameFromStateTbl(job, state, ResType.Action);
		string fx = ResTableFullNameWrapper.GetResFullNameFromStateTbl(job, state, ResType.Fx);
		AnimationBehaviour ani = Animated(model);
		ani.Add(id, action, speed, fx, null);
		return ani;
	}
}
