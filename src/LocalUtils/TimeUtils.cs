/*
 * Two gates that answer true at intervals: EveryDeltaTime after enough real time, unaffected by
 * time scale, and EveryNTime on one chosen read out of every period reads. Reading IsReady on
 * either one changes its state.
 */
using UnityEngine;

namespace LocalUtils{
    /// <summary>
    /// 发生器. 每多少秒就绪一次.
    /// </summary>
    public sealed class EveryDeltaTime{
	    private float intervalSec;
	    private float lastRunTime;

	    public EveryDeltaTime(float intervalSec){
		    this.intervalSec = intervalSec;
		    // Set far in the past, so the first IsReady read is true.
		    lastRunTime = -1e10f;
	    }
		
	    public bool IsReady { get{
				float util = Time.realtimeSinceStartup;
				if(util - lastRunTime >= intervalSec){
					lastRunTime = util; return true;
				}
				return false;
			} }

	    public void Continue() { lastRunTime = Time.realtimeSinceStartup; }
    }

    /// <summary>
    /// E very n time.
    /// 每period次中随机的一次返回true.
    /// </summary>
    public sealed class EveryNTime{
	    private int maxN;
	    private int trigerN;
	    private int cnt;

	    public EveryNTime(int period){
		    if(period < 1) period = 1;
		    maxN = period;
		    trigerN = Random.Range (0,maxN);
	    }

	    public EveryNTime(int period, int triger){
		    if(period < 1) period = 1;
		    maxN = period;
		    if(triger >= maxN || triger < 0) triger = Random.Range (0,maxN);
		    this.trigerN = triger;
	    }
		
	    public bool IsReady {
		    get {
			    // Period 3 with triger 1 reads false, true, false and then repeats. A period below
			    // 1 becomes 1, so every read is true.
			    bool ret = cnt == trigerN;
			    if(++cnt == maxN) cnt = 0;
			    return ret;
		    }
	    }
    }}
