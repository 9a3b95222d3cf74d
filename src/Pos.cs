using UnityEngine;

/// <summary>
/// A point or an angle triple in x, y, z.
/// </summary>
public sealed class Pos
{
	public float x;
	public float y;
	public float z;

	public Pos(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public Vector3 ConvertToUnityVec3()
	{
		return new Vector3(x, y, z);
	}
}
