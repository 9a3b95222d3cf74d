/*
 * Plays pooled particle effects by name and keeps each one alive until it ends. A public overload
 * fetches the object from ObjectCache and starts a coroutine, CreateFX or CreatePersistFX. That
 * coroutine places the object, optionally parents it, hands its particle systems to the optional
 * callback and activates it. It then polls once per frame until condHandle returns true, the
 * object is deactivated or destroyed, or, when none of its systems loops, all of them have died.
 * It then drops the object from activeFx, calls handleFinish and frees it, while Clear stops every
 * watcher and frees whatever is still tracked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class FXManager : SingletonBehaviour<FXManager>{

	/// <summary>
	/// Effects whose watcher coroutine is still running: each coroutine adds its object and removes
	/// it on exit, and Clear frees whatever is left.
	/// </summary>
	private List<GameObject> activeFx = new List<GameObject>(512);

	/// <summary>
	/// Uses IsAlive(false) because the list already holds every descendant system from
	/// GetParticleSystems, so counting children again would be redundant; null entries are skipped
	/// and an empty list gives false.
	/// </summary>
	private bool HasAlive (List<ParticleSystem> pss) {
		for (int i = pss.Count-1; i >= 0; --i) {
			if (pss[i] != null && pss[i].IsAlive(false))
				return true;
		}

		return false;
	}

	/// <summary>
	/// An empty or all-null list gives false, which is why the coroutines treat an empty list as
	/// looping on their own.
	/// </summary>
	private bool IsLoop (List<ParticleSystem> pss) {
		for (int i = pss.Count-1; i >= 0; --i) {
			if (pss[i] != null && pss[i].loop)
				return true;
		}

		return false;
	}

	private void Stop (List<ParticleSystem> pss) {
		for (int i = pss.Count-1; i >= 0; --i) {
			if (pss[i] != null)
				pss[i].Stop();
		}
	}

	/// <summary>
	/// Depth-first preorder walk: a root with a system and two children with systems yields [root,
	/// child1, child2], and a child's own descendants come before its next sibling.
	/// </summary>
	private void GetParticleSystems (Transform t, List<ParticleSystem> lps) {
		if (t != null) {
			ParticleSystem ps = Unity45Updater.GetParticleSystem(t);
			if (ps != null)
				lps.Add(ps);

			foreach (Transform st in t)
				GetParticleSystems(st, lps);
		}
	}

	/// <summary>
	/// Unlike the list version, this stops descending at the first transform on a branch that has a
	/// particle system and asks that system, whose parameterless IsAlive also counts its children;
	/// transforms without one are searched through their children, and a null transform logs an
	/// error and counts as dead.
	/// </summary>
	private bool HasAlive (Transform fxTransform) {
		if (fxTransform == null) {
			Debug.LogError ("Transform fx is null.");
			return false;
		}

		ParticleSystem ps = Unity45Updater.GetParticleSystem(fxTransform);

		if (ps == null) {
			foreach (Transform st in fxTransform) {
				if (HasAlive(st))
					return true;
			}

			return false;
		}

		else {
			return ps.IsAlive();
		}
	}

	/// <summary>
	/// Same walk as the Transform HasAlive: on each branch the first particle system found decides
	/// through its loop flag, and any looping branch makes the result true.
	/// </summary>
	private bool IsLoop (Transform fxTransform) {
		if (fxTransform == null) {
			Debug.LogError ("Transform fx is null.");
			return false;
		}

		ParticleSystem ps = Unity45Updater.GetParticleSystem(fxTransform);

		if (ps == null) {
			foreach (Transform st in fxTransform) {
				if (IsLoop(st))
					return true;
			}

			return false;
		}

		else {
			return ps.loop;
		}
	}

	//prefab, pos, rotation, parent, psCallback, condHandle, handleFinish
	private System.Collections.IEnumerator CreatePersistFX (
		GameObject prefab,
		Vector3 pos,
		Quaternion rotation,
		Transform parent,
		Action<GameObject, List<ParticleSystem>> psCallback,
		Func<bool> condHandle,
		Action handleFinish,
		bool isPersist = false
	) {
		GameObject fx = prefab;

		if (fx != null) {
			fx.transform.position = pos; fx.transform.rotation = rotation;
			if (parent != null) {
				// If parent already has a child with the same name as fx, the coroutine ends here,
				// before fx is parented, tracked or activated.
				Transform fxObject = parent.Find(fx.name);

				if (fxObject != null) {
					yield break;
				}

				LocalUtils.Utils.MakeRelation (fx.transform, parent, true);
			}

			// Registered only after the duplicate check, so Clear frees only effects that got past
			// it.
			activeFx.Add(fx);

			List<ParticleSystem> pss = new List<ParticleSystem>(8);

			GetParticleSystems(fx.transform, pss);
			
			// The callback runs before LocalUtils.Utils.SetActive turns fx on and receives the
			// same list the loop later polls.
			if(psCallback != null)
				psCallback(fx, pss);

			LocalUtils.Utils.SetActive (fx, true);

			// Decided once, before the loop. No particle systems, or at least one looping system,
			// means the effect never ends by itself and waits for condHandle or deactivation.
			// Example: [burst, loopingGlow] gives true; [burst, sparks] gives false, and the
			// effect ends on the first frame where neither IsAlive(false).
			bool loop = (pss == null || pss.Count == 0 || IsLoop(pss));

			// activeSelf is the object's own flag, whereas CreateFX uses activeInHierarchy, so
			// this effect keeps running while an inactive ancestor hides it.
			while (fx != null && fx.activeSelf) {
				if (condHandle != null)
					if (condHandle())
						break;

				if (!loop && !HasAlive(pss))
					break;

				yield return null;
			}
			
			activeFx.Remove(fx);
			// A destroyed UnityEngine.Object compares equal to null, so handleFinish and Free run
			// only if fx still exists.
			if(fx != null) {
				if (handleFinish != null)
					handleFinish ();

				LocalUtils.Utils.Free (fx);
			}
		}
	}

	//prefab, pos, rotation, parent, psCallback, condHandle, handleFinish
	private System.Collections.IEnumerator CreateFX (
		GameObject prefab,
		Vector3 pos,
		Quaternion rotation,
		Transform parent,
		Action<GameObject, List<ParticleSystem>> psCallback,
		Func<bool> condHandle,
		Action handleFinish,
		bool isPersist = false
	) {
		GameObject fx = prefab;

		if (fx != null) {
			// Tracked before placement, and with no check for a same-named child under parent,
			// unlike CreatePersistFX.
			activeFx.Add(fx);

			fx.transform.position = pos; fx.transform.rotation = rotation;
			if (parent != null) {
				LocalUtils.Utils.MakeRelation (fx.transform, parent, true);
			}

			List<ParticleSystem> pss = new List<ParticleSystem>(8);

			GetParticleSystems(fx.transform, pss);

			if(psCallback != null)
				psCallback(fx, pss);

			LocalUtils.Utils.SetActive (fx, true);

			bool loop = (pss == null || pss.Count == 0 || IsLoop(pss));
	
			// activeInHierarchy, so deactivating fx or any ancestor ends the effect on the next
			// frame and frees it.
			while (fx != null && fx.activeInHierarchy) {
				if (condHandle != null)
					if (condHandle())
						break;

				if (!loop && !HasAlive(pss))
					break;
	
				yield return null;
			}

			activeFx.Remove(fx);
			if(fx != null) {
				if (handleFinish != null)
					handleFinish ();
				LocalUtils.Utils.Free (fx);
			}
		}
	}

	/// <summary>
	/// Stopping coroutines first means no watcher runs its tail afterwards, so handleFinish is not
	/// called for effects cleared here and each is freed only by the loop below.
	/// </summary>
	public void Clear () {
		StopAllCoroutines();

		for (int i = activeFx.Count - 1; i >= 0; --i)
			LocalUtils.Utils.Free (activeFx[i]);

		activeFx.Clear ();
	}

	public GameObject CreateFX (
		string str_name,
		Vector3 pos,
		Func<bool> condHandle,
		Action handleFinish
	) {
		// A result that is null or not a GameObject logs an error and returns null without
		// starting a coroutine.
		GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject(str_name, false) as GameObject;

		if (fx == null) {
			Debug.LogError("no fx with name " + str_name);
			return null;
		}

		// StartCoroutine runs the coroutine at once up to its first yield, so the returned fx is
		// already placed, tracked and activated, and psCallback has been called.
		StartCoroutine(CreateFX(fx, pos, Quaternion.identity, null, null, condHandle, handleFinish, false));
				
		return fx;
	}

	public GameObject CreateFX (
		string str_name,
		Vector3 pos,
		Action<GameObject, List<ParticleSystem>> psCallback,
		Func<bool> condHandle,
		Action handleFinish,
		bool isPersist = false
	) {
		GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject(str_name, false) as GameObject;

		if (fx == null) {
			Debug.LogError("no fx with name " + str_name);
			return null;
		}

		StartCoroutine(CreateFX (fx, pos, Quaternion.identity, null, psCallback, condHandle, handleFinish, isPersist));

		return fx;
	}

	public GameObject CreateFX (
		string str_name,
		Transform parent,
		Func<bool> condHandle,
		Action handleFinish
	) {
		GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject(str_name, false) as GameObject;

		if (fx == null) {
			Debug.LogError("no fx with name " + str_name);
			return null;
		}
		
		// Vector3.zero and identity are applied before MakeRelation attaches fx to parent.
		StartCoroutine(CreateFX(fx, Vector3.zero, Quaternion.identity, parent, null, condHandle, handleFinish, false));
				
		return fx;
	}

	public GameObject CreateFX_Persist (
		string str_name,
		Transform parent,
		Func<bool> condHandle,
		Action handleFinish
	) {
		GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject(str_name, false) as GameObject;

		if (fx == null) {
			Debug.LogError("no fx with name " + str_name);
			return null;
		}
		
		// Unlike the CreateFX overloads, this effect is skipped when parent already holds a
		// same-named child, and it is watched through activeSelf.
		StartCoroutine(CreatePersistFX(fx, Vector3.zero, Quaternion.identity, parent, null, condHandle, handleFinish, false));
				
		return fx;
	}

	public GameObject CreateFX (
		string str_name,
		Transform parent,
		Vector3 pos,
		Quaternion rotation,
		Action<GameObject, List<ParticleSystem>> psCallback,
		Func<bool> condHandle,
		Action handleFinish,
		bool isPersist = false
	) {
		GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject(str_name, false) as GameObject;
		
		if (fx == null) {
			Debug.LogError("no fx with name " + str_name);
			return null;
		}

		// The only entry point that passes both a parent and an explicit position and rotation.
		StartCoroutine(CreateFX (fx, pos, rotation, parent, psCallback, condHandle, handleFinish, isPersist));
		
		return fx;
	}

	public GameObject CreateFX (
		string str_name,
		Transform parent,
		Action<GameObject, List<ParticleSystem>> psCallback,
		Func<bool> condHandle,
		Action handleFinish,
		bool isPersist = false
	) {
		GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject(str_name, false) as GameObject;
		
		if (fx == null) {
			Debug.LogError("no fx with name " + str_name);
			return null;
		}

		StartCoroutine(CreateFX(fx, Vector3.zero, Quaternion.identity, parent, psCallback, condHandle, handleFinish, isPersist));
		
		return fx;
	}

	#region the names the battle code and the screens call these by
	/// <summary>
	/// The A overloads pick their target by argument type: a Transform reaches a parented CreateFX,
	/// a Vector3 a positioned one; only this first one defaults condHandle and handleFinish to
	/// null.
	/// </summary>
	public GameObject A(string name, Transform parent, Func<bool> condHandle = null, Action handleFinish = null) { return CreateFX(name, parent, condHandle, handleFinish); }
	public GameObject A(string name, Vector3 pos, Func<bool> condHandle, Action handleFinish) { return CreateFX(name, pos, condHandle, handleFinish); }
	public GameObject A(string name, Transform parent, Action<GameObject, List<ParticleSystem>> psCallback, Func<bool> condHandle, Action handleFinish, bool isPersist = false) { return CreateFX(name, parent, psCallback, condHandle, handleFinish, isPersist); }
	public GameObject A(string name, Vector3 pos, Action<GameObject, List<ParticleSystem>> psCallback, Func<bool> condHandle, Action handleFinish, bool isPersist = false) { return CreateFX(name, pos, psCallback, condHandle, handleFinish, isPersist); }
	/// <summary>
	/// B is the only alias that reaches CreatePersistFX.
	/// </summary>
	public GameObject B(string name, Transform parent, Func<bool> condHandle, Action handleFinish) { return CreateFX_Persist(name, parent, condHandle, handleFinish); }
	public GameObject DoPlaySingleFx(string name, Transform parent, Func<bool> condHandle, Action handleFinish) { return CreateFX(name, parent, condHandle, handleFinish); }
	public GameObject DoPlaySingleFx(string name, Transform parent, Action<GameObject, List<ParticleSystem>> psCallback, Func<bool> condHandle, Action handleFinish, bool isPersist) { return CreateFX(name, parent, psCallback, condHandle, handleFinish, isPersist); }
	public GameObject DoPlaySingleFx(string name, Vector3 pos, Action<GameObject, List<ParticleSystem>> psCallback, Func<bool> condHandle, Action handleFinish, bool isPersist) { return CreateFX(name, pos, psCallback, condHandle, handleFinish, isPersist); }
	public GameObject PlayFX(string name, Vector3 pos, Action<GameObject, List<ParticleSystem>> psCallback, Func<bool> condHandle, Action handleFinish, bool isPersist) { return CreateFX(name, pos, psCallback, condHandle, handleFinish, isPersist); }
	public GameObject AddPointFX(string name, Transform parent, Vector3 pos, Quaternion rotation, Action<GameObject, List<ParticleSystem>> psCallback, Func<bool> condHandle, Action handleFinish, bool isPersist) { return CreateFX(name, parent, pos, rotation, psCallback, condHandle, handleFinish, isPersist); }
	/// <summary>
	/// A(), Reset and FlushCache all only call Clear.
	/// </summary>
	public void A() { Clear(); }
	public void Reset() { Clear(); }
	public void FlushCache() { Clear(); }
	#endregion
}
