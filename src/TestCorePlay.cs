using UnityEngine;


public sealed class TestCorePlay : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // Half time scale runs gameplay in slow motion at a 60 fps target.
        Application.targetFrameRate = 60;
        Time.timeScale = 0.5f;
	}

    // Update is called once per frame
    void Update ()
    {
	}
}
