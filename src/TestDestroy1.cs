/*
 * Each frame logs the name of the TestDestroy2 found on this GameObject at Start, or "null" once
 * that reference compares equal to null.
 */
using UnityEngine;

public sealed class TestDestroy1 : MonoBehaviour
{
    private TestDestroy2 destroy2;

	// Use this for initialization
	void Start ()
    {
        destroy2 = gameObject.GetComponent<TestDestroy2>();
	}

    void Update()
    {
        if (destroy2 != null)
        {
            Debug.Log(destroy2.name);
        }
        else
        {
            Debug.Log("null");
        }
    }
}
