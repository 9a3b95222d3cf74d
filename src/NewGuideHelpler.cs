/*
 * Decides whether the guide step numbered index is unlocked. A player-level and level-id gate
 * comes first, then steps 14, 15 and 18 add extra conditions read from HttpWrapper.
 */
using UnityEngine;

public sealed class NewGuideHelpler : SingletonScriptable<NewGuideHelpler>, INewGuideHelper
{
	public bool checkUnlock(int index, int unlockLevel, int unLockLevelId)
	{
		var playerInfo = HttpWrapper.instance.PlayerInfo;
		// Step 1 skips the gate; any other step needs both the player level and the current level
		// id at or above their thresholds.
		var isUnlock = index == 1 || (playerInfo.Level >= unlockLevel && HttpWrapper.instance.CurrentLevelId >= unLockLevelId);
		if (!isUnlock)
		{
			return false;
		}

		if (index == 14)// 仙人入世
		{
			return HttpWrapper.instance.HasXianRen();
		}
		else if (index == 15)// 可以招募武将
		{
			return HttpWrapper.instance.CanSummonWuJiang;
		}
		else if (index == 18)// 15级武将出现
		{
			// The step passes as soon as one wujiang reaches level 15; an empty list gives false.
			var lst = HttpWrapper.instance.GetAllWuJiangs();
			foreach (var w in lst)
			{
				if (w.level >= 15)
				{
					return true;
				}
			}

			return false;
		}

		return true;
	}

	protected override void OnDestroy() { }
}
