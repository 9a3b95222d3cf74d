using UnityEngine;

public sealed class TestCollider : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Fires only when one of the colliders is a trigger and a rigidbody is involved.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Debug.Log("collide with " + other.name);
    }
}
