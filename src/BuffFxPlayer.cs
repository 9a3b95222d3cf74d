/*
 * Plays buff effects on a soldier at four attach points, rotating through the active buffs that
 * share a point. A static constructor reads the skill_buff_res table once into shared template
 * lists and a buff-id index. Each instance clones those lists, so activation state belongs to one
 * soldier. Play starts an effect through FXManager with a check callback that hands off to the
 * next active entry when its time slice ends. Stop and StopAll change the state that this callback
 * reads.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalUtils;

public sealed class BuffFxPlayer {
	public const int POS_HEAD = 0;
	public const int POS_CHEST = 1;
	public const int POS_FOOT = 2;
	public const int POS_DOUBLE_HAND = 3;

	/// <summary>
	/// Number of attach points; it sizes both the template and per-owner lists, which are indexed
	/// by the POS_ values.
	/// </summary>
	public const int POS_CNT = 4;
	private List<PlayList> playList;
	private Soldier owner;

	public BuffFxPlayer(Soldier owner) {
		this.owner = owner;
		playList = new List<PlayList> ();
		// Cloning keeps isActive and activeCnt per owner and leaves the templates unchanged.
		for (int i = 0; i < POS_CNT; i++)
			playList.Add (PlayList.Clone (sampleList [i]));
	}

	//----------------------------------------------------------------------------------------------
	private static int _id = 0;
	private static List<PlayList> sampleList;
	private class PlayRec {
		public int posId;
		public string fxFullName;
		public bool isActive;
		
		public PlayRec(int posId, string fxFullName) {
			this.posId = posId;
			this.fxFullName = fxFullName;
		}
		
		public static PlayRec Clone(PlayRec sample) {
			PlayRec c = new PlayRec (sample.posId, sample.fxFullName);
			c.isActive = sample.isActive;
			return c;
		}
	}

	private class PlayList {
		private const float TOTAL_SEC  = 1.5f;
		
		public List<PlayRec> items;
		public int activeCnt;
		public PlayRec playing;
		public int routineId;
		
		public PlayList() {
			items = new List<PlayRec>();
		}
		
		public void StopAll() {
			activeCnt = 0;
			playing = null;
			routineId = -1;
		}
		
		/// <summary>
		/// With zero or one active entry the slice never ends, so a lone effect keeps playing; with
		/// two or more each gets 1.5 seconds.
		/// </summary>
		public float TimeSlice {
			get {
				if (activeCnt <= 1)
					return float.MaxValue;
				return TOTAL_SEC;
			}
		}
		
		public static PlayList Clone(PlayList sample) {
			PlayList c = new PlayList ();
			c.activeCnt = sample.activeCnt;
			c.playing = sample.playing;	// unference
			c.routineId = sample.routineId;
			for (int i = 0; i < sample.items.Count; i++) {
				c.items.Add (PlayRec.Clone (sample.items [i]));
			}
			return c;
		}
	}

	static BuffFxPlayer() {
		sampleList = new List<PlayList> ();
		for (int i = 0; i < POS_CNT; i++) {
			sampleList.Add (new PlayList());
		}
		
		indexDict = new BuffIndex[44];
		var tbl = ResTableContainer.GetTable("skill_buff_res");
		// Rows are read from 43 down to 0, so the highest buff id at a position gets listId 0;
		// e.g. rows 40 and 5 both on chest give 40 listId 0 and 5 listId 1.
		for (int i = 43; i >= 0; i--) {
			BuffIndex bufIndex = new BuffIndex();
			var row = tbl.GetRowAll(i.ToString());
			if (row != null) {
				bufIndex.posId = Utils.TryParse(row[1], -1);
				if (bufIndex.posId >= 0) {
					bufIndex.listId = sampleList[bufIndex.posId].items.Count;
					var playRec = new PlayRec(bufIndex.posId, row[0]);
					sampleList[bufIndex.posId].items.Add(playRec);
					indexDict[i] = bufIndex;
				}
			}
		}
	}
	
	private void GetPivot(int posId, out Transform p1, out Transform p2) {
		p2 = null;
		switch (posId) {
		case POS_HEAD:
			p1 = owner.head;
			break;
		case POS_CHEST:
			p1 = owner.body;
			break;
		case POS_FOOT:
			p1 = owner.transform;
			break;
		case POS_DOUBLE_HAND:
			p1 = owner.handL;
			p2 = owner.handR;
			break;
		default:
			p1 = null;
			break;
		}
	}
	
	private bool ShowInTurn(int posId) {
		return posId == POS_HEAD;
	}
	
	private Vector3 GetLocalPos(int posId) {
		switch (posId) {
		case POS_HEAD:
			return new Vector3(-0.5f, -0.2f, 0f);
		default:
			return Vector3.zero;
		}
	}

	private static readonly Quaternion RotationHead = Quaternion.Euler (270, 90, 0);
	private Quaternion GetLocalRotation(int posId) {
		switch (posId) {
		case POS_HEAD:
		case POS_CHEST:
			return RotationHead;
		default:
			return Quaternion.identity;
		}
	}

	private void DoPlay(PlayList list, int id) {
		PlayRec item = list.items[id];
		// Replaying the entry already shown returns early and does not restart its timer.
		if (list.playing != null && list.playing == item)
			return;
		// Only an inactive-to-active change is counted, so activeCnt tracks distinct active
		// entries.
		if (!item.isActive)
			list.activeCnt++;
		item.isActive = true;
		list.playing = item;
		// A fresh id makes the previous callback for this list return true on its next check.
		int routineId = _id++;
		list.routineId = routineId;
		float startTime = Time.time;

		Transform pivot1, pivot2;
		GetPivot (item.posId, out pivot1, out pivot2);
		Vector3 localPos = GetLocalPos (item.posId);
		Quaternion localRotation = GetLocalRotation (item.posId);
		
		bool isPlayingP1 = true;
		FXManager.instance.AddPointFX(item.fxFullName,
		                              pivot1, localPos, localRotation, null, 
		                              () => {
		if (list.routineId != routineId) {	// stop by external action, like StopAll
			return true;
		}
		
		// Steps forward cyclically, at most items.Count times, to find the next active entry; e.g.
		// with 3 items, id 1 and only item 0 active, it checks 2 then 0 and plays 0.
		if (!item.isActive || Time.time - startTime > list.TimeSlice) {		// time's up or deactived
			if (list.activeCnt > 0) {
				int nextId = id;
				int tryCnt = 0;		// the number of times to try next active one
				do {
					nextId = (nextId + 1) % list.items.Count;
					tryCnt++;
				}
				while (!list.items[nextId].isActive && tryCnt < list.items.Count);
				if (tryCnt < list.items.Count)
					DoPlay(list, nextId);
			}
			return true;
		}
		return false;
		},
		() => {
			isPlayingP1 = false;
		}, false);
		
		// Only the double-hand position has a second pivot; its copy lasts until the first
		// effect's second callback clears isPlayingP1.
		if (pivot2 != null) {
			FXManager.instance.AddPointFX (item.fxFullName,
			                              pivot2, localPos, localRotation, null, () => {
				return !isPlayingP1;
			}, null, false);
		}
	}

	//----------------------------------------------------------------------------------------------
	private class BuffIndex {
		public int posId;
		public int listId;
	};

	private static BuffIndex[] indexDict;

	public void Play(int buffId) {
		var idx = indexDict[buffId];
		if (idx != null) {
			DoPlay (playList[idx.posId], idx.listId);
		}
	}

	public void Stop(int buffId) {
		var idx = indexDict[buffId];
		if (idx != null) {
			PlayList list = playList[idx.posId];
			PlayRec rec = list.items[idx.listId];
			if (rec.isActive) {
				rec.isActive = false;
				// Clearing playing lets a later Play of this buff start it again, and the running
				// callback sees isActive false and hands off.
				list.activeCnt --;
				if (list.playing != null && list.playing == rec)
					list.playing = null;
			}
		}
	}

	/// <summary>
	/// routineId -1 matches no id from _id, which starts at 0, so every running callback for this
	/// owner returns true.
	/// </summary>
	public void StopAll() {
		for (int i = 0; i < POS_CNT; i++) {
			playList[i].StopAll();
		}
	}
}
