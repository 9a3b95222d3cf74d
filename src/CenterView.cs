/*
 * Polls the server for centre notices and shows them one at a time in a panel. Show clears the
 * label and starts the getCenterNotice loop. That loop calls DoGetNotice, then waits 120 seconds
 * of summed frame time before fetching again. Each reply replaces the queue and restarts
 * showNotice. showNotice displays the first item for its seconds, removes it, and starts itself
 * again while items remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class CenterNotice {
	[ProtoMember(1, IsRequired = true)]
	public List<CenterNoticeItem> noticeList;
}

[ProtoContract]
public sealed class CenterNoticeItem {
	[ProtoMember(1, IsRequired = true)]
	public string content;
	[ProtoMember(2, IsRequired = true)]
	public int seconds;
}

public sealed class CenterView : SingletonBehaviour<CenterView> {
	
	private const float syncNoticeDeltaTime = 120f;
	
	private List<CenterNoticeItem> noticeList = new List<CenterNoticeItem>();
	private UILabel content;
	private UIPanel window;
	
	private float lastTime;
	
	/// <summary>
	/// The label and panel are taken by index from the containers on this object, so their order
	/// there decides which element is used.
	/// </summary>
	protected override void Awake () {
		base.Awake ();
		var labels = GetComponent<UILabelContainer> ().labels;
		var panels = GetComponent<UIPanelContainer> ().panels;
		content = labels [0];
		window = panels [0];
	}
	
	public void Show (){
		content.text = string.Empty;
		window.gameObject.SetActive (false);
		StartCoroutine ("getCenterNotice");
	}
	
	public void Hide () {
		StopCoroutine ("getCenterNotice");
		window.gameObject.SetActive (false);
	}
	
	
	private void DoGetNotice () {
		var req = new ServerAccept();
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, CenterNotice>("getCenterNotice", req, (CenterNotice resp) => {
			// The reply can arrive after this object is destroyed, and Unity's overloaded null
			// check drops it then.
			if (this == null || this.gameObject == null) {
				return;
			}
			if(resp == null || resp.noticeList == null) {
				return;
			}
			// Each fetch replaces the whole queue, stops any earlier showNotice chain and starts a
			// new one.
			StopCoroutine("showNotice");
			window.gameObject.SetActive (false);
			noticeList = resp.noticeList;
			StartCoroutine("showNotice");
		}, null, true, true, false, false);
	}
	
	private IEnumerator getCenterNotice () {
		while(true){
			lastTime = 0f;
			DoGetNotice();
			while(lastTime < syncNoticeDeltaTime) {
				lastTime += Time.deltaTime;
				yield return null;
			}
		}
	}
	
	private IEnumerator showNotice () {
		if (noticeList.Count == 0) {
			yield break;
		}
		var item = noticeList[0];
		var delayTime = item.seconds;
		float currentTime = 0;
		content.text = item.content;
		this.window.gameObject.SetActive (true);
		// A seconds value of 0 ends the wait on the first frame, so that notice is shown and
		// hidden in the same frame.
		while(true) {
			currentTime += Time.deltaTime;
			if (currentTime > delayTime) {
				break;
			}
			else {
				yield return null;
			}
		}
		
		window.gameObject.SetActive (false);
		content.text = string.Empty;

		noticeList.RemoveAt(0);
		if(noticeList.Count > 0) {
			StartCoroutine ("showNotice");
		}

	}
}
