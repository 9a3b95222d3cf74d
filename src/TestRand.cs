/*
 * Compares XSRandom with UnityEngine.Random by averaging 400 draws from each, then logs the seed,
 * both means and every XSRandom value.
 */
using System;
using UnityEngine;

public sealed class TestRand : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        int seed = 0;
        // Draws again until the seed is nonzero; the int overload of Range never returns
        // int.MaxValue.
        while (seed == 0)
        {
            seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        }
        Debug.Log("seed " + seed);
        LocalUtils.AdditionalMath.XSRandom random = new LocalUtils.AdditionalMath.XSRandom(seed);
        string content = string.Empty;
        double mean = 0;
        double mean1 = 0;
        int cnt = 400;
        for (int i = 0; i < cnt; ++i)
        {
            float r = random.Randf();
            mean += r;
            mean1 += UnityEngine.Random.value;
            content += r + "\n";
        }
        mean /= cnt;
        mean1 /= cnt;

        Debug.Log("mean = " + mean + ",mean1 = " + mean1);
        Debug.Log(content);
	}
}
