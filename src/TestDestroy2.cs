/*
 * Spawns the buff effect, keeps a second reference to it and requests its destruction, then logs
 * both references every frame.
 */
using System;
using UnityEngine;

public sealed class TestDestroy2 : MonoBehaviour
{
    private GameObject fx;
    private GameObject fx1;
	// Use this for initialization
	void Start ()
    {
        GameObject oo = Resources.Load("art/fx_person_buff_baoji") as GameObject;
        fx = UnityEngine.Object.Instantiate(oo) as GameObject;
        fx.SetActive(true);
        fx1 = fx;
        // Destroy takes effect at the end of the frame, so fx is still live when Start returns.
        UnityEngine.Object.Destroy(fx);
	}

    void Update()
    {
        Debug.Log(fx1 + "," + fx);
    }
}
