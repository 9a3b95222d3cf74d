/*
 * Turns a left-button release over a 3D object into a callback. Update casts a ray from the
 * assigned camera, climbs from the hit transform to its top-level object, and invokes the callback
 * that Listen registered for that object. Create must run before the first Update, because mainCam
 * is set only there.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public sealed class ObjectPicker : MonoBehaviour
{
	private Camera mainCam;
	private Dictionary<GameObject, Action<GameObject>> listener;

	public ObjectPicker() { }

	/// <summary>
	/// Reuses a picker already on owner, so repeated calls only replace the camera and keep the
	/// registered listeners.
	/// </summary>
	public static ObjectPicker Create(GameObject owner, Camera mainCam)
	{
		var picker = owner.GetComponent<ObjectPicker>();
		if (picker == null)
		{
			picker = owner.AddComponent<ObjectPicker>();
		}
		picker.mainCam = mainCam;
		return picker;
	}

	private void Awake()
	{
		listener = new Dictionary<GameObject, Action<GameObject>>();
	}

	private Transform Root3D()
	{
		return SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
	}

	/// <summary>
	/// Example: a hit on "arm" under "hero", where "hero" sits directly under the UI3DManager root,
	/// returns "hero". An object with no parent returns itself.
	/// </summary>
	private Transform FindRoot(Transform child)
	{
		if (child == null)
		{
			return null;
		}
		if (child.parent == null || child.parent == Root3D())
		{
			return child;
		}
		return FindRoot(child.parent);
	}

	private void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			var ray = mainCam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// 必须加上distance参数，否则只能在ObjectPicker创建时的camera拾取(camera的cullingMask)
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity, mainCam.cullingMask))
			{
				var hitRoot = FindRoot(hit.transform);
				Action<GameObject> act;
				if (hitRoot != null && listener.TryGetValue(hitRoot.gameObject, out act))
				{
					act(hitRoot.gameObject);
				}
			}
		}
	}

	public void Listen(GameObject tag, Action<GameObject> callback)
	{
		// Indexer assignment replaces any earlier callback for the same object instead of throwing
		// on a duplicate.
		listener[tag] = callback;
	}

	public void Remove(GameObject tag)
	{
		listener.Remove(tag);
	}

}
