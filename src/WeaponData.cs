/*
 * A protobuf-serialized weapon record holding only a name; Create builds a new instance and copies
 * that name through DeepClone.
 */
using ProtoBuf;
using Pathfinding.Serialization.JsonFx;

[ProtoContract]
public sealed class WeaponData {
	[ProtoMember(1, IsRequired = true)]
	public string weaponName;
	
	/// <summary>
	/// Leaves weaponName null; Create relies on this constructor.
	/// </summary>
	public WeaponData(){}
	public WeaponData(string weaponName) {
		this.weaponName = weaponName;
	}
	
	#region static method
	public static WeaponData Create(WeaponData wd) {
		WeaponData weaponData = new WeaponData();
		weaponData.DeepClone(wd);
		return weaponData;
	}
	public void DeepClone(WeaponData wd) {
		weaponName = wd.weaponName;
	} 
	#endregion
}
