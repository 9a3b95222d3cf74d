/*
 * Maps each special-effect id from 0 to 12 to a full effect name read from the spec_fx_res table,
 * and lets callers pre-create pooled instances or collect the names. The static constructor fills
 * sf_name once before the class is first used, so Warmup and AddToList see the loaded names.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SpecialFX {
	public const int sf_teleport = 0;
	public const int sf_unfreeze = 1;
	public const int sf_magbite_chain = 2;
	public const int sf_purifing = 3;
	public const int sf_enbuffHalo = 4;
	public const int sf_debuffHalo = 5;
	public const int sf_hpShieldHitted = 6;
	public const int sf_magShieldHitted = 7;
	public const int sf_ctrlShieldHitted = 8;
	public const int sf_reflectHitted = 9;
	public const int sf_fullQi = 10;
	public const int sf_deadSoul = 11;
	public const int sf_phyShieldHitted = 12;
	/// <summary>
	/// Length of sf_name; a new id must stay below it, and the constructor loop starts at
	/// sf_phyShieldHitted, so both change with it.
	/// </summary>
	public const int sf_cnt = 13;

	public static string[] sf_name;

	static SpecialFX() {
		// Rows are keyed by the decimal id, so id 4 reads the fxFullName column of row "4".
		IResTable tbl = ResTableContainer.GetTable("spec_fx_res");

		sf_name = new string[ sf_cnt ];

		// Counting down from sf_phyShieldHitted (12) to 0 fills all sf_cnt slots.
		for (int i = sf_phyShieldHitted; i >= 0; --i)
			sf_name[ i ] = tbl.Get(i.ToString(), "fxFullName");
	}

	/// <summary>
	/// Asks ObjectCache to pre-create instances of each effect: one teleport, and cnt of most
	/// others.
	/// </summary>
	public static void Warmup (int cnt) {
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_teleport], 1);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_unfreeze], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_magbite_chain], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_purifing], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_enbuffHalo], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_debuffHalo], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_hpShieldHitted], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_magShieldHitted], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_ctrlShieldHitted], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_reflectHitted], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_fullQi], sf_phyShieldHitted);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_deadSoul], cnt);
		SingletonBehaviour<ObjectCache>.instance.WarmupGameObject (sf_name[sf_phyShieldHitted], cnt);
	}

	/// <summary>
	/// Appends all sf_cnt names in id order after the list's existing entries.
	/// </summary>
	public static void AddToList (List<string> nameList) {
		nameList.AddRange(sf_name);
	}
}
