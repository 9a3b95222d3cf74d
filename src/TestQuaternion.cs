using UnityEngine;

public sealed class TestQuaternion : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        Quaternion A = Quaternion.Euler(0, 90, 0);
        Quaternion B = Quaternion.Euler(90, 0, 0);
        // Quaternion products apply right to left: A rotates first, then B.
        Debug.Log(B * A * Vector3.right);
	}

    // Update is called once per frame
    void Update ()
    {
		
	}
}
