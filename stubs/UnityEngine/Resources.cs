// Stand-in for Unity's UnityEngine API: Resources (files under Resources/ beside the assembly), TextAsset, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExts = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = root + "|" + path + "|" + systemTypeInstance.FullName;
			if (cache.TryGetValue(key, out var hit) && hit) return hit;
			return cache[key] = Read(path, systemTypeInstance);
		}

		// Unity's resource paths ignore case.
		static string Locate(string path, string ext)
		{
			string dir = root;
			var parts = (path + ext).Split('/');
			foreach (var part in parts)
			{
				var next = Path.Combine(dir, part);
				if (!File.Exists(next) && !Directory.Exists(next))
					next = Directory.Exists(dir) ? Directory.EnumerateFileSystemEntries(dir).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) : null;
				if (next == null) return null;
				dir = next;
			}
			return File.Exists(dir) ? dir : null;
		}

		static Object Read(string path, Type type)
		{
			bool wantsGo = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsGo && Locate(path, ".prefab") is string prefab)
			{
				var go = PrefabAssets.Load(File.ReadAllText(prefab));
				return type == typeof(Object) || type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (var ext in textExts)
					if (Locate(path, ext) is string file)
						return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			// Unity's Resources.Load returns null when no asset is found; this stub instead makes
			// a blank object of the requested type through Blank.
			return Blank(path, type);
		}

		internal static Object Blank(string path, Type type)
		{
			var name = path.Split('/').Last();
			if ((type == typeof(Object) || type == typeof(GameObject)) && name.Contains('@'))
			{
				// A model's "name@clip" asset imports as an object whose Animation holds that clip.
				var model = new GameObject(name, true);
				model.AddComponent<Animation>().clip = new AnimationClip { name = name };
				return model;
			}
			if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, true);
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, true).AddComponent(type);
			if (type == typeof(TextAsset)) return new TextAsset(new byte[0]) { name = name };
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public Object Load(string name) => Load(name, typeof(Object));
		public Object Load(string name, Type type) => LoadAsset(name, type);
		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
		public Object LoadAsset(string name, Type type)
		{
			// Unity returns null for a name the bundle lacks. Here any name yields a blank object,
			// cached by name and type.
			if (!assets.TryGetValue(name + "|" + type.Name, out var o)) assets[name + "|" + type.Name] = o = Resources.Blank(name, type);
			return o;
		}
		/// <summary>
		/// Always false here, whereas Unity reports true for assets that are in the bundle.
		/// </summary>
		public bool Contains(string name) => false;
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in assets.Values) o.destroyed = true;
			assets.Clear();
		}
	}
}
