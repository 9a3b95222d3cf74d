/*
 * Play adds one driver component to the scene root and walks the whole hierarchy once per record.
 * It starts a coroutine for every Animation whose object name begins with that record's modName,
 * so an object matching several records gets several coroutines. Each coroutine alternates idle
 * and win clips until its Animation is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

/// <summary>
/// 场景中的士兵动画: 名字以 modName 开头的模型循环播放待机动作, 每隔 minIdleSec 到 maxIdleSec 秒播放一次胜利动作.
/// </summary>
public sealed class PlaySceneSoldierAni : MonoBehaviour
{
	public static void Play(GameObject scene, List<SceneSoldierAniRec> recs)
	{
		PlaySceneSoldierAni player = scene.AddComponent<PlaySceneSoldierAni>();
		foreach (SceneSoldierAniRec rec in recs)
		{
			// The local copy gives each delegate its own record instead of the shared loop
			// variable.
			SceneSoldierAniRec r = rec;
			Utils.Traverse(scene.transform, delegate(Transform t)
			{
				Animation ani = t.GetComponent<Animation>();
				if (ani != null && t.name.StartsWith(r.modName))
				{
					player.StartCoroutine(player.DoPlay(ani, r));
				}
			});
		}
	}

	private IEnumerator DoPlay(Animation ani, SceneSoldierAniRec rec)
	{
		while (ani != null)
		{
			ani.CrossFade(rec.idleAniName);
			yield return new WaitForSeconds(Random.Range(rec.minIdleSec, rec.maxIdleSec));
			if (ani == null)
			{
				yield break;
			}
			ani.CrossFade(rec.winAniName);
			AnimationState win = ani[rec.winAniName];
			// Waits for the win clip's length, or not at all if that clip is missing, then loops
			// back to idle.
			yield return new WaitForSeconds(win != null ? win.length : 0f);
		}
	}
}
