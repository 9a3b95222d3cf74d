using System.Collections;
using UnityEngine;

/// <summary>
/// 玩家升级: 播放升级音效, 向服务器取升级信息 (getPlayerLevelUp), 并在没有窗口切换时弹出本级解锁的功能 (PlayerLevelUpInfo 表中以等级为键的行).
/// Inside a battle's end window the popup waits until that window closes (GameMsg.UI_POPWINDOW).
/// </summary>
public sealed class PlayerLevelUpBehaviour : MonoBehaviour
{
	public const string LevelUpSound = "sound_gongxi_shengjie";
	public const string UnlockWindow = "ui_win_playerlevelupunlock";

	private bool pending;

	void Start()
	{
		MsgCenterT<int>.instance.Subscribe((int)GameMsg.PLAY_LEVEL_UP_SOUND, OnLevelUp);
		MsgCenterT<int>.instance.Subscribe((int)GameMsg.UI_POPWINDOW, OnPopWindow);
	}

	void OnDestroy()
	{
		MsgCenterT<int>.instance.Unsubscribe((int)GameMsg.PLAY_LEVEL_UP_SOUND, OnLevelUp);
		MsgCenterT<int>.instance.Unsubscribe((int)GameMsg.UI_POPWINDOW, OnPopWindow);
	}

	private void OnLevelUp(object msg)
	{
		SingletonBehaviour<AudioManager>.instance.PlayUI(LevelUpSound);
		SingletonBehaviour<HttpWrapper>.instance.getPlayerLevelUp(new ServerAccept(), null, null);
		pending = true;
		if (!(SingletonBehaviour<UIController>.instance.uiManager is BattleEndManager))
		{
			OnPopWindow(null);
		}
	}

	private void OnPopWindow(object msg)
	{
		if (!pending)
		{
			return;
		}
		pending = false;
		string unlockId = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level.ToString();
		IResTable tbl = ResTableContainer.GetResTable(playerlevelupunlockUIManager.PlayerLevelUpTbl.tblName);
		if (tbl != null && tbl.HasKey(unlockId))
		{
			StartCoroutine(ShowUnlock(unlockId));
		}
	}

	/// <summary>
	/// UIController drops a window asked for while another is opening or closing, so this waits.
	/// </summary>
	private IEnumerator ShowUnlock(string unlockId)
	{
		UIController controller = SingletonBehaviour<UIController>.instance;
		while (controller.IsShowingWindow)
		{
			yield return null;
		}
		LevelUpUnlock unlock = new LevelUpUnlock();
		unlock.unlockId = unlockId;
		controller.ShowWindow(controller.uiManager.gameObject, UnlockWindow, new object[] { unlock }, true);
	}
}
