/*
 * Attaches a weapon model to a soldier's pivot object and marks it with a WeaponBinder component.
 * The Decorate overloads either reuse an existing binder or create the weapon through Equip. Equip
 * looks up the model and material names, instantiates the model from the object cache, sets its
 * layer from the camp and parents it under the pivot. The second overload also links the Soldier
 * found above the pivot, and then either prepares a disabled trigger collider or removes the
 * physics components.
 */
using LocalUtils;
using UnityEngine;

/// <summary>
/// 武器类
/// </summary>
public sealed class WeaponBinder : DecorateBehaviour
{
    private Soldier owner;

    protected override void OnDestroy()
    {
        // Unparents the weapon before handing it to Utils.Free, then drops the owner link before
        // the base class cleans up.
        transform.parent = null;
        Utils.Free(this.gameObject);
        this.owner = null;
        base.OnDestroy();
    }

    // 根据武器名称更换武器 note：武器名称如“v001”。
    public static WeaponBinder Decorate(GameObject pivot, string wepFullName, Soldier.CampType camp = Soldier.CampType.A)
    {
        // 必须有且唯一
        WeaponBinder wepBinder = pivot.GetComponent<WeaponBinder>();
        // Only the pivot itself is searched. When a binder is found, no weapon is equipped and the
        // existing binder is returned.
        if (wepBinder != null)
        {
            Debug.LogWarning("GameObject " + pivot.name + " has been attached a WeaponBinder.");
        }
        else
        {
            GameObject wep = Equip(pivot, wepFullName, camp);
            wepBinder = DecorateBehaviour.Decorate<WeaponBinder>(wep);
        }
        return wepBinder;
    }

    public static WeaponBinder Decorate(GameObject pivot, WeaponData wepData, Soldier.CampType camp, bool withCollider)
    {
        WeaponBinder wepBinder = pivot.GetComponentInChildren<WeaponBinder>();
        if (wepBinder == null)
        {
            GameObject wep = Equip(pivot, wepData.weaponName, camp);
            wepBinder = DecorateBehaviour.Decorate<WeaponBinder>(wep);
        }
        // The owner is reassigned even when an existing binder is reused.
        wepBinder.owner = Utils.FindInParents<Soldier>(pivot);
        if (withCollider)
        {
            var wep = wepBinder.gameObject;
            var rigidbody = Utils.GetOrAddComponent<Rigidbody>(wep);
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            var box = wep.GetComponent<BoxCollider>();
            box.isTrigger = true;
            // The trigger starts disabled, and OnOff turns it on and off later.
            Unity45Updater.GetCollider(wep).enabled = false;
        }
        else
        {
            Utils.Free(wepBinder.rigidbody);
            Utils.Free(wepBinder.collider);
        }
        return wepBinder;
    }
    
    // 装备武器，获取武器模型和材质名称，并实例化武器对象。
    static GameObject Equip(GameObject pivot, string wepFullName, Soldier.CampType camp)
    {
        // The weapon name is the row key in the equip_mod table, from which both the model and
        // material names are read.
        var resTbl = ResTableContainer.Get("equip_mod");
        var modelName = resTbl.Get(wepFullName, "modFullName");
        var matName = resTbl.Get(wepFullName, "matFullName");
        //实例化模型
        var weapon = (GameObject)SingletonBehaviour<ObjectCache>.instance.CreateObject(modelName, true);
        weapon.transform.position = Vector3.zero;
        weapon.transform.rotation = Quaternion.Euler(0, -90, 90);
        weapon.layer = LayerManager.GetWeaponLayer(camp);
        //绑定武器材质
        MatBinder.Decorate(weapon, matName, true);
        
        Utils.MakeParent(weapon, pivot, true);

        return weapon;
    }

    public void OnOff(bool flag)
    {
        if (collider.enabled != flag)
            collider.enabled = flag;
    }

    public Soldier Owner
    {
        get
        {
            return this.owner;
        }
    }

    private Soldier.Skill _skill;

    public Soldier.Skill skill {
        get {
            return _skill;
        }
        set {
            _skill = value;
        }
    }
}
