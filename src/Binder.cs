/*
 * Turns a soldier into a hit target. A static factory builds a kinematic rigidbody with a trigger
 * collider on a child object. Unity's OnTriggerEnter then sends each overlap, chosen by layer and
 * component, to the soldier's HitByAttack or HitBySkill, or to the level's HitFriend check. Two
 * per-instance tables keyed by attacker ID record the last round counted, so one swing or
 * projectile round hurts only once, and OnDisable empties them. LayerManager supplies the
 * camp-specific layer numbers and the pairing rules for which layers may hit which.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LocalUtils;
using UnityEngine;

public sealed class HitListener : DecorateBehaviour {
	#region Private properties
	Soldier m_self;
	
	/// <summary>
	/// Maps attacker soldier ID to the last normal-attack round that landed. Melee normal hits
	/// store the owner's NormalRound here, and projectile hits store FlyBinder.round in the same
	/// entry.
	/// </summary>
	Dictionary<int, int> m_hitedNormalRound = new Dictionary<int, int>();
	/// <summary>
	/// Maps attacker ID to the last round for skill hits. Normal-skill weapon hits and
	/// ISkillCollider hits both write here, using the owner's NormalRound.
	/// </summary>
	Dictionary<int, int> m_hitedKeyRound = new Dictionary<int, int>();
	#endregion
	
	#region Private methods
	#endregion
	
	#region Protected methods
	/// <summary>
	/// Drops the soldier reference and hands the legacy rigidbody and collider shortcuts to
	/// Utils.Free before the base teardown runs.
	/// </summary>
	protected override void OnDestroy() {
		// 消除引用计数
		m_self = null;

		LocalUtils.Utils.Free(rigidbody);
		LocalUtils.Utils.Free(collider);

		base.OnDestroy();
	}
	
	/// <summary>
	/// With every recorded round forgotten, a re-enabled listener accepts the next hit from any
	/// attacker, whatever round it carries.
	/// </summary>
	void OnDisable() {
		m_hitedNormalRound.Clear();
		m_hitedKeyRound.Clear();
	}
	#endregion

	#region Static methods
	/// <summary>
	/// Searches the soldier's hierarchy with a name predicate. A name containing "all" is accepted
	/// and sets enforce; otherwise any name containing "body" is accepted. The .gameObject access
	/// expects Utils.Find to return a match.
	/// </summary>
	static GameObject FindBodyColliderWithTarget(Soldier who, out bool enforce) {
		bool isEnforce = false;
		GameObject ret = Utils.Find(who.transform, delegate(string name) { 
			if (name.Contains("all")) {
				isEnforce = true;
				return true;
			}
			return name.Contains("body");
		}).gameObject;
		enforce = isEnforce;
		return ret;
	}
	
	/// <summary>
	/// Short forms of the two factories; they forward their arguments unchanged.
	/// </summary>
	public static HitListener A(Soldier who, float mass, Vector3 center, Vector3 volume) { return CreateWithCollider(who, mass, center, volume); }
	public static HitListener B(Soldier who, float mass, float height, float radius) { return CreateWithCapsuleCollider(who, mass, height, radius); }

	/// <summary>
	/// Builds the listener on a new child object named "hitListener", linked to the soldier's
	/// transform, with a box trigger of the given center and size.
	/// </summary>
	public static HitListener CreateWithCollider(Soldier who, float mass, Vector3 center, Vector3 volume) {
		GameObject obj = new GameObject("hitListener");
		Utils.MakeDirectRelation(obj.transform, who.transform);
		
		// 注意：HitListener的layer必须是身体layer
		obj.layer = LayerManager.GetSBodyLayer(who.Camp);
		
		// The body is kinematic and gravity-free, so physics never moves it, yet its trigger
		// collider still receives enter events.
		Rigidbody rigidBody = Utils.GetOrAddComponent<Rigidbody>(obj);
		rigidBody.mass = mass;
		// 阻力必须设为0，否则会推人
		rigidBody.drag = 0;
		rigidBody.angularDrag = 0;
		rigidBody.useGravity = false;
		rigidBody.isKinematic = true;
		
		// m_self must be set before the first trigger event, because OnTriggerEnter returns at
		// once while it is not a valid soldier.
		HitListener hit = Utils.GetOrAddComponent<HitListener>(obj);
		hit.m_self = who;
		hit.AddBoxCollider (obj, center, volume);
		
		return hit;
	}

	/// <summary>
	/// Same setup as CreateWithCollider, but with a capsule trigger sized from height and radius.
	/// </summary>
	public static HitListener CreateWithCapsuleCollider(Soldier who, float mass, float height, float radius) {
		GameObject obj = new GameObject("hitListener");
		Utils.MakeDirectRelation(obj.transform, who.transform);
		
		// 注意：HitListener的layer必须是身体layer
		obj.layer = LayerManager.GetSBodyLayer(who.Camp);
		
		Rigidbody rigidBody = Utils.GetOrAddComponent<Rigidbody>(obj);
		rigidBody.mass = mass;
		// 阻力必须设为0，否则会推人
		rigidBody.drag = 0;
		rigidBody.angularDrag = 0;
		rigidBody.useGravity = false;
		rigidBody.isKinematic = true;
		
		HitListener hit = Utils.GetOrAddComponent<HitListener>(obj);
		hit.m_self = who;
		hit.AddCapsuleCollider (obj, height, radius);
		
		return hit;
	}
	
	void AddBoxCollider(GameObject gameObject, Vector3 center, Vector3 volume) {
		BoxCollider c = Utils.GetOrAddComponent<BoxCollider>(gameObject);
		c.center = center;
		c.size = volume;
		c.isTrigger = true;
	}

	/// <summary>
	/// The center sits at half the given height, while the capsule itself is 1.2 times as tall.
	/// Example: height 2 and radius 0.4 give center y 1 and collider height 2.4, so it spans y -0.2
	/// to 2.2.
	/// </summary>
	void AddCapsuleCollider (GameObject gameObject, float height, float radius) {
		float m_height=height;
		float halfH = m_height * 0.5f;
		m_height *= 1.2f;
		CapsuleCollider c = Utils.GetOrAddComponent<CapsuleCollider>(gameObject);
		c.center = new Vector3(0f,halfH,0f);
		c.height = m_height;
		c.radius = radius;
		c.isTrigger = true;
	}
	#endregion
	
	#region Public methods & callback events
	/// <summary>
	/// First checks an opposing-camp weapon layer against this body layer, trying WeaponBinder,
	/// then ISkillCollider, then FlyBinder. Otherwise it checks a same-camp body overlap. Any other
	/// layer pair does nothing.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (!Soldier.IsValid(m_self)) {
			return;
		}
		if (LayerManager.WeaponHitBody(other.gameObject.layer, gameObject.layer)) {
			WeaponBinder weaponBinder = other.gameObject.GetComponent<WeaponBinder>();
			if (weaponBinder != null) {
				if (Soldier.IsValid(weaponBinder.Owner)) {
					// 判断轮次
					if (weaponBinder.skill == null) {
						// Round gate example: with a stored round of 3, an owner still on round 3
						// is ignored, while one on round 4 lands a hit and stores 4. A missing
						// entry always lands.
						int hitRound;
						if (!m_hitedNormalRound.TryGetValue(weaponBinder.Owner.ID, out hitRound) || 
							hitRound < weaponBinder.Owner.NormalRound) {
							m_hitedNormalRound[weaponBinder.Owner.ID] = weaponBinder.Owner.NormalRound;
							m_self.HitByAttack(weaponBinder.Owner);
						}
					} else if (weaponBinder.skill.IsNormalSkill) {
						int hitRound;
						if (!m_hitedKeyRound.TryGetValue(weaponBinder.Owner.ID, out hitRound) || 
						    	hitRound < weaponBinder.Owner.NormalRound) {
							m_hitedKeyRound[weaponBinder.Owner.ID] = weaponBinder.Owner.NormalRound;
							m_self.HitBySkill(weaponBinder.skill);
						}
					} else {
						// Skills that are present but not normal skills pass no round check, so
						// every trigger enter applies them.
						m_self.HitBySkill(weaponBinder.skill);
					}
				}
			} else {
				ISkillCollider skillCollider = other.gameObject.GetComponent<ISkillCollider>();
				if (skillCollider != null) {
					// The skill's owner is cast to Soldier; a non-soldier owner becomes null and
					// IsValid drops the hit.
					Soldier owner = skillCollider.skill.GetOwner() as Soldier;
					if (Soldier.IsValid(owner)) {
						int hitRound;
						if (!m_hitedKeyRound.TryGetValue(owner.ID, out hitRound) || 
						    	hitRound < owner.NormalRound) {
							m_hitedKeyRound[owner.ID] = owner.NormalRound;
							m_self.HitBySkill(skillCollider.skill as Soldier.Skill);
						}
					}
				} else {
					FlyBinder flyBinder = other.gameObject.GetComponent<FlyBinder>();
					if (flyBinder != null) {
						if (Soldier.IsValid(flyBinder.Owner)) {
							// 判断轮次
							int hitRound;
							// Projectiles gate on their own round value but share the normal-round
							// table with the same owner's melee hits.
							if (!m_hitedNormalRound.TryGetValue(flyBinder.Owner.ID, out hitRound) || 
								hitRound < flyBinder.round) {
								m_hitedNormalRound[flyBinder.Owner.ID] = flyBinder.round;
								if (flyBinder.skill == null) {
									m_self.HitByAttack(flyBinder.Owner);
								} else {
									m_self.HitBySkill(flyBinder.skill);
									// A skill that cannot accumulate energy also counts as a plain
									// attack, so the target receives both calls.
									if (!flyBinder.skill.CanCumulateEnergy) {
										m_self.HitByAttack(flyBinder.Owner);
									}
								}
								// Reached only when the round gate passed.
								flyBinder.OnHit(m_self);
							}
						}
					} else {
						// A weapon-layer object carrying none of the three components is logged
						// and ignored.
						Debug.LogError("Collide with unknown GameObject " + other.gameObject.name);
						return;
					}
				}
			}
		} else if (LayerManager.FriendCollideFriend(other.gameObject.layer, gameObject.layer) && 
			other.gameObject != gameObject) {
			// Friend overlaps are checked for camp A soldiers in every level, and for any camp in
			// PvP.
			if (m_self.Camp == Soldier.CampType.A || SingletonBehaviour<LevelBehaviour>.instance.IsPvp) {
				if ((m_self.m_movementState == Soldier.MoveState.NORMAL_RET) 
					|| (m_self.m_movementState == Soldier.MoveState.NORMAL_ADD)) {
					Soldier other_sol = other.gameObject.GetComponent<Soldier>();
					if (Soldier.IsValid(other_sol)) {
						if (other_sol.Camp != Soldier.CampType.A) {
							// Comparing squared distances avoids a square root. Example: radii 0.5
							// and 0.5 give min_dist 1.2, so a squared distance under 1.44 reports
							// a friend hit.
							float min_dist = m_self.Radius + other_sol.Radius + 0.2f;
							if ((m_self.Position - other_sol.Position).sqrMagnitude < min_dist * min_dist) {
								SingletonBehaviour<LevelBehaviour>.instance.HitFriend(m_self);
							}
						}
					}
				}
			}
		}
	}
	#endregion
}
/// <summary>
/// Each layer number is looked up by name once, when the type initializes; Unity's NameToLayer
/// yields -1 for a name the project does not define.
/// </summary>
public static class LayerManager {
	// 身体layer
	public static readonly int Body = LayerMask.NameToLayer("Body");
	public static readonly int Body1 = LayerMask.NameToLayer("Body1");
	
	// 武器layer
	public static readonly int Weapon = LayerMask.NameToLayer("Weapon");
	public static readonly int Weapon1 = LayerMask.NameToLayer("Weapon1");
	
	// 身体collider的layer
	public static readonly int SBody = LayerMask.NameToLayer("SBody");
	public static readonly int SBody1 = LayerMask.NameToLayer("SBody1");

    public static readonly int Default = LayerMask.NameToLayer("Default");
	
	// 主城3Dui的layer
	public static readonly int After3DUILayer = LayerMask.NameToLayer("UILayer");
	public static readonly int Before3DUILayer = LayerMask.NameToLayer("BeforeUILayer");
	
	// 战场伤害ui的layer
	public static readonly int Dialog3DLayer = LayerMask.NameToLayer("Dialog3D");
	
	// 藏匿layer
	public static readonly int NoShow = LayerMask.NameToLayer("NoShow");
	
	// 3DUI/特效 layer
	public static readonly int UI3DFxLayer = LayerMask.NameToLayer("UI3DFX");
	
	// 主场景layer
	public static readonly int MainScene = LayerMask.NameToLayer("MainScene");

    public static readonly int occlusion = LayerMask.NameToLayer("Occlusion");
	
	// 得到身体碰撞体layer
	public static int GetSBodyLayer(Soldier.CampType camp) {
		// Camp A maps to SBody and every other camp to SBody1; GetBodyLayer and GetWeaponLayer
		// follow the same split.
		return camp == Soldier.CampType.A ? SBody : SBody1;
	}
	
	// 得到身体layer
	public static int GetBodyLayer(Soldier.CampType camp) {
		return camp == Soldier.CampType.A ? Body : Body1;
	}
	
	// 得到武器layer
	public static int GetWeaponLayer(Soldier.CampType camp) {
		return camp == Soldier.CampType.A ? Weapon : Weapon1;
	}
	
	// 武器layer是否能碰到身体
	public static bool WeaponHitBody(int weaponLayer, int bodyLayer) {
		// Only cross-camp pairs count: camp A weapons hit camp B body colliders and the reverse.
		// The factories therefore put HitListener on an SBody layer.
		if (weaponLayer == Weapon && bodyLayer == SBody1)
			return true;
		if (weaponLayer == Weapon1 && bodyLayer == SBody)
			return true;
		return false;
	}
	
	// 友军能碰到友军
	public static bool FriendCollideFriend(int body1Layer, int body2Layer) {
		if (body1Layer == Body1 && body2Layer == Body1)
			return true;
		if (body1Layer == Body && body2Layer == Body)
			return true;
		return false;
	}
	
	public static int GetWeaponLayerBy(int bodyLayer) {
		// Body gives Weapon; any other value, SBody layers included, gives Weapon1.
		return bodyLayer == Body ? Weapon : Weapon1;
	}
	
	static int GetLayerMask(int layer) { return 1 << layer; }
	
	/// <summary>
	/// No arguments yields -1, with all bits set. Otherwise each layer sets bit (layer &amp; 31),
	/// which keeps the shift in range; layers 8 and 9 give 768.
	/// </summary>
	public static int GetAllLayerMask(params int[] layers) {
		if (layers.Length == 0)
			return -1;
		int ret = 0;
		for (int i = layers.Length - 1; i >= 0; --i)
			ret |= 1 << (layers[i] & 31);
		return ret;
	}
}
