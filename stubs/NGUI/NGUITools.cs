// Stand-in for the NGUI UI kit: NGUITools helpers and Localization in its 2.x MonoBehaviour form.
// Localization reads the TextAsset at Resources "Localization/Chinese" (the file Resources/Localization/Chinese.txt):
// one "key = value" per line, blank lines and lines starting with "//" skipped, "\n" in a value read as a newline.
// Get returns the key itself when it has no entry.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	// Activating an object whose children are all inactive activates the children too, down the tree.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i)
			Activate(t.GetChild(i));
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}

public class Localization : MonoBehaviour
{
	public const string path = "Localization/Chinese";
	public const string onlinegift = "onlinegift";
	static Localization mInstance;
	Dictionary<string, string> mDictionary;

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null) mInstance = this;
	}

	public string Get(string key)
	{
		if (mDictionary == null) Load();
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	void Load()
	{
		mDictionary = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null || asset.text == null) return;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("//") || eq < 0) continue;
			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}
}
