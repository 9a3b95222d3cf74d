using System.Collections.Generic;

/// <summary>
/// The versions of the installed resources (Local) and of the ones downloaded in the background
/// (Back), kept in LocalPrefs. Until an update sets them they are the build's own version from
/// the config.
/// </summary>
public sealed class LocalVerison : SingletonScriptable<LocalVerison>
{
	private Dictionary<string, object> config;

	protected override void AfterCreate()
	{
		this.config = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
	}

	protected override void OnDestroy()
	{
	}

	private int Get(string key, string configKey)
	{
		return LocalPrefs.GetInt(key, (int)this.config[configKey]);
	}

	public int LocalMainVersion
	{
		get { return Get("LocalMainVersion", "mainVersion"); }
		set { LocalPrefs.SetInt("LocalMainVersion", value); }
	}

	public int LocalSubVersion
	{
		get { return Get("LocalSubVersion", "subVersion"); }
		set { LocalPrefs.SetInt("LocalSubVersion", value); }
	}

	public int LocalMacroVersion
	{
		get { return Get("LocalMacroVersion", "macroVersion"); }
		set { LocalPrefs.SetInt("LocalMacroVersion", value); }
	}

	public int BackMainVersion
	{
		get { return Get("BackMainVersion", "mainVersion"); }
		set { LocalPrefs.SetInt("BackMainVersion", value); }
	}

	public int BackSubVersion
	{
		get { return Get("BackSubVersion", "subVersion"); }
		set { LocalPrefs.SetInt("BackSubVersion", value); }
	}

	public int BackMacroVersion
	{
		get { return Get("BackMacroVersion", "macroVersion"); }
		set { LocalPrefs.SetInt("BackMacroVersion", value); }
	}
}
