/*
 * Scrolls server system notices across a banner label. StartMove opens the window and starts a
 * coroutine that requests notices once per 180 seconds of scaled time. Each reply replaces the
 * queue and, if no scroll is running, starts noticeLabelMoving. That coroutine pops the first
 * notice, slides it right to left and chains itself until the queue is empty. EndMove stops
 * polling and hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class SysNoticeView : SingletonBehaviour<SysNoticeView>
{
	const int max_sys_notices = 20;

	UILabel notice;
	GameObject window;
	
	List<string> sysNoticeList = new List<string> ();

	protected override void Awake ()
	{
		base.Awake ();
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;

		notice = labels[0];
		window = pars[0];
	}
	
	float noticeEnd = -110f;//RollComplete
	float noticeStart = 240f;//RightWindow

	const float syncNoticeDeltaTime = 180f;
	string lastNoticeTime = "180";

	public void StartMove ()
	{
        notice.text = string.Empty;
        window.SetActive(true);
        // The coroutine is started by name so that EndMove's StopCoroutine with the same string
        // can stop it.
        StartCoroutine("getSysNotice");
        started = true;
	}

    public void EndMove()
    {
        StopCoroutine("getSysNotice");
        window.SetActive ( false );
        started = false;
    }

    bool isPaused = false;
    bool started = false;

    void OnApplicationPause()
    {
        isPaused = true;
    }

    
    void OnApplicationFocus()
    {
        if (isPaused && started)
        {
            isPaused = false;
        }
    }
	
	float lastTime;

     IEnumerator getSysNotice()
     {
		while (true)
		{
			lastTime = 0f;
			DoGetNotice();
			// Time.deltaTime follows Time.timeScale, so the polling interval stretches when time
			// scale is lowered.
			while(lastTime < syncNoticeDeltaTime)
			{
	         	lastTime += Time.deltaTime;
	            yield return null;
			}
		}
     }

	// <---------------------- ICON_ROLL ---------------------->

	void DoGetNotice ()
	{
        ServerAccept accpet = new ServerAccept();
        accpet.accStr = lastNoticeTime;
		SingletonBehaviour<HttpWrapper>.instance.syncSysInfo (accpet, delegate(SysNotice obj) {

            // Unity's overloaded equality makes a destroyed view compare equal to null, so a reply
            // arriving after destruction is dropped.
            if ( this == null || this.gameObject == null )
                return;

            if ( TopWindowContent.instance != null )
                TopWindowContent.instance.UpdateValue();

            if ((obj == null) || (obj.noticeList == null))
                return;

            // The reply replaces the whole queue, so notices still waiting from the previous reply
            // are discarded.
            sysNoticeList = obj.noticeList ;

            if (!isLabelMoving && gameObject.activeSelf)
                StartCoroutine(noticeLabelMoving());
        }, null);
    }

	bool isLabelMoving;
    
    IEnumerator noticeLabelMoving()
    {
        if (sysNoticeList.Count == 0)
            yield break;
        notice.text = sysNoticeList[0];
        if (sysNoticeList.Count > 0)
            sysNoticeList.RemoveAt(0);
        isLabelMoving = true;
        float start = Time.realtimeSinceStartup;
        float speed = (float) 60;
        float time;//估算时间
        // Duration is (240 + width) / 60 real seconds; a 120-wide label moves from x 240 to -230
        // over 6 seconds. Real time keeps it moving regardless of time scale.
        time = (noticeStart + notice.width) / speed;
        Vector3 fromPos = new Vector3(noticeStart , 0, 0);
        Vector3 toPos = new Vector3(noticeEnd - notice.width, 0, 0);
        while (Time.realtimeSinceStartup - start < time) {
            notice.transform.localPosition = Vector3.Lerp(fromPos, toPos, (Time.realtimeSinceStartup - start) / time);
            yield return null;
        }

		// Snapping to the end covers the final frame, where the interpolation factor stopped short
		// of 1.
		notice.transform.localPosition = toPos;
        //重新开始游戏的时候没有这个
        if (sysNoticeList == null)
            yield break;
        // Clears the flag before chaining the next notice, whose start sets it again, so the flag
        // stays true while notices remain.
        isLabelMoving = false;
        if (sysNoticeList.Count > 0 && gameObject.activeSelf)
            StartCoroutine(noticeLabelMoving());
    }
}
