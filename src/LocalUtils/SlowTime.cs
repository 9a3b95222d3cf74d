/*
 * Reference-counts requests to slow the game. Each SlowOne applies the stored scale through
 * Utils.SetTimeScale, and speed 1 comes back only when StopOne releases the last request or Clear
 * drops them all. Extra StopOne calls are ignored.
 */
using UnityEngine;

namespace LocalUtils{
    /// <summary>
    /// Slow time.
    /// 减缓游戏速度.
    /// </summary>
    	
    public sealed class SlowTime{
	    private int scaleCnt;
	    private float scale;
	
	    public SlowTime(float scale){ this.scale = scale; }

	    public void SlowOne(){
		    scaleCnt++;
		    Utils.SetTimeScale(scale);
	    }

	    public void StopOne(){
		    if(scaleCnt > 0){
			    scaleCnt--;
			    if(scaleCnt == 0) Utils.SetTimeScale(1.0f);
		    }
	    }

	    public void Clear(){
		    scaleCnt = 0;
		    Utils.SetTimeScale(1.0f);
	    }
		
	    public float Scale { get { return scale; } }
	    public bool IsRunning { get { return scaleCnt > 0; } }
	    public int ScaleCnt { get { return scaleCnt; } }
    }}
