/*
 * Once at Start, sets this object's local x to XAlign's local x plus xOffset and its local y to
 * YAlign's local y plus yOffset. A null target leaves that axis unchanged, and z is kept.
 */
using UnityEngine;

public sealed class Align : MonoBehaviour
{
	public GameObject XAlign;
	public GameObject YAlign;
	public float xOffset;
	public float yOffset;

	void Start()
	{
		float x = 0.0f;
		float y = 0.0f;
		float z = 0.0f;

		x = transform.localPosition.x;
		y = transform.localPosition.y;
		z = transform.localPosition.z;

		if(XAlign != null)
		{
			x = XAlign.transform.localPosition.x + xOffset;
		}
		if(YAlign != null)
		{
			y = YAlign.transform.localPosition.y + yOffset;
		}
		transform.localPosition = new Vector3(x, y, z);
	}
}
