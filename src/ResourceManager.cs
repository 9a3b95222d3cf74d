using System;
using System.Collections.Generic;
using System.IO;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

/// <summary>
/// Reads the data that ships beside the game under Resources: the config (config.json), the
/// tables (tables/NAME.json, the protobuf classes as plain JSON) and the notice text. There are
/// no asset bundles, so prefabs come from Resources as well.
/// </summary>
public sealed class ResourceManager : SingletonBehaviour<ResourceManager>
{
	private Dictionary<string, object> config;

	private static string ReadText(string path)
	{
		return ((TextAsset)Resources.Load(path, typeof(TextAsset))).text;
	}

	/// <summary>
	/// Values come back boxed as string, int or bool.
	/// </summary>
	public Dictionary<string, object> LoadConfig()
	{
		if (this.config == null)
		{
			this.config = JsonReader.Deserialize<Dictionary<string, object>>(ReadText("config"));
			foreach (string key in new List<string>(this.config.Keys))
			{
				if (this.config[key] is long)
				{
					this.config[key] = (int)(long)this.config[key];
				}
			}
		}
		return this.config;
	}

	/// <summary>
	/// The shipped tables are plain, so decode has nothing to undo.
	/// </summary>
	public T LoadResTable<T>(string name, bool decode)
	{
		string subDir = SingletonScriptable<PathManager>.instance.SubDir(ResourceType.Resource_ResTable);
		return JsonReader.Deserialize<T>(ReadText(subDir + name));
	}

	/// <summary>
	/// The code that an update downloaded, or nothing: CodeHelper then finds the types in the
	/// running game assembly.
	/// </summary>
	public byte[] LoadCode()
	{
		PathManager pathManager = SingletonScriptable<PathManager>.instance;
		string path = pathManager.DownloadPath + "/" + pathManager.codeFile;
		return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
	}

	public string LoadNotice()
	{
		return ReadText("notice");
	}

	/// <summary>
	/// No prefab is packed in a bundle here; a null bundle makes ObjectCache load it from
	/// Resources.
	/// </summary>
	public void LoadBundleByPrefabName(string name, Action<AssetBundle> onLoaded)
	{
		onLoaded(null);
	}

	/// <summary>
	/// No bundles are held, so there is nothing to release.
	/// </summary>
	public void GarbageCollect(bool force)
	{
	}

	/// <summary>
	/// Rereads the config after downloaded resources replaced it.
	/// </summary>
	public void Refresh()
	{
		this.config = null;
	}
}
