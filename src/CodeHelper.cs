/*
 * Loads an assembly from the bytes returned by ResourceManager.LoadCode. Type names are resolved
 * against it first, then against Assembly-CSharp, and successful lookups are cached by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public sealed class CodeHelper : SingletonBehaviour<CodeHelper>
{
	private Assembly assembly;

	private Dictionary<string, Type> types = new Dictionary<string, Type>();

	protected override void Awake()
	{
		base.Awake();
		// Creates the ResourceManager component here so that its singleton exists before LoadCode
		// is called.
		GameObject gameObject = new GameObject("ResourceManager");
		gameObject.AddComponent<ResourceManager>();
		byte[] array = SingletonBehaviour<ResourceManager>.instance.LoadCode();
		if (array.Length > 0)
		{
			this.assembly = Assembly.Load(array);
		}
	}

	public void Refresh()
	{
		this.types.Clear();
		byte[] array = SingletonBehaviour<ResourceManager>.instance.LoadCode();
		if (array.Length > 0)
		{
			this.assembly = Assembly.Load(array);
		}
	}

	public Type GetType(string className)
	{
		if (this.types.ContainsKey(className))
		{
			return this.types[className];
		}
		Type type = null;
		if (this.assembly != null)
		{
			// Lookups ignore case, but the cache key is the exact string passed. Misses are not
			// cached, so they are retried on every call.
			type = this.assembly.GetType(className, false, true);
			if (type == null)
			{
				type = System.Type.GetType(className + ",Assembly-CSharp", false, true);
			}
			if (type != null)
			{
				this.types.Add(className, type);
			}
			return type;
		}
		type = System.Type.GetType(className + ",Assembly-CSharp", false, true);
		if (type != null)
		{
			this.types.Add(className, type);
		}
		return type;
	}
}
