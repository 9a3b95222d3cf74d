/*
 * Holds the duration, the real-time flag and the progress callback of a timed interpolation as
 * public mutable fields; no code here runs the interpolation.
 */
using System;

namespace LocalUtils{
    /// <summary>
    /// Time lerp01 info.
    /// 时间插值信息类. 
    /// => 传入总花费时间，回调函数（参数为[0,1]之间的数字）,是否需要用实际时间.
    /// </summary>
    	
    public sealed class TimeLerp01Info{
	    public float duringTime;
	    public bool useRealTime;
	    public Action<float> handler;
	
	    public TimeLerp01Info(float duringTime, bool useRealTime, Action<float> handler){
		    this.duringTime = duringTime; this.useRealTime = useRealTime; this.handler = handler;
	    }
    }}
