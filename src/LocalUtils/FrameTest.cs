/*
 * Turns frame ranges into boundaries in seconds and, on each Test call, reports whether the time
 * is inside a range and whether that gap was just entered. The scan resumes from the previous gap,
 * so time is expected to move forward until Clear rewinds it.
 */
using UnityEngine;

namespace LocalUtils{
    /// <summary>
    /// Frame test.
    /// 当运动到特定时间后 返回信息 可以做特定操作
    /// </summary>
    	
    public sealed class FrameTest{
	    public enum Type{
		    FirstEnable,
		    FirstDisable,
		    Enable,
		    Disable,
		    Ended
	    };
	
	    /// <summary>
	    /// Gap i spans points[i] to points[i+1], and odd gaps lie inside a range. Frames 30 to 60
	    /// at 30 fps give MinValue, 1, 2, MaxValue.
	    /// </summary>
	    private float[] points;
	    private int pointCnt;
	    private int lastId;
		
	    public FrameTest(int startFrame, int endFrame, int frameRate){
		    if(startFrame >= endFrame){ Debug.LogError("StartFrame >= EndFrame"); return; }
		    pointCnt = 4;
		    points = new float[4];
		    points[0] = float.MinValue;
		    points[1] = (float)startFrame / frameRate;
		    points[2] = (float)endFrame / frameRate;
		    points[3] = float.MaxValue;
	    }

	    public FrameTest(int[] startFrame, int[] endFrame, int frameRate){
		    int len = startFrame.Length;
		    if(len == 0){ Debug.LogError("StartFrame Cnt == 0"); return; }
		    if(endFrame.Length != len){ Debug.LogError("StartFrame Cnt != EndFrame Cnt"); return; }
		    pointCnt = len * 2 + 2;
		    points = new float[pointCnt];
		    points[0] = float.MinValue;
		    for(int i = 0; i < len; ++i){
			    points[i*2+1] = (float)startFrame[i] / frameRate;
			    points[i*2+2] = (float)endFrame[i] / frameRate;
		    }
		    points[pointCnt - 1] = float.MaxValue;
	    }
		
	    /// <summary>
	    /// Test the specified nowT, useAniStateTime.
	    /// Attention: 
	    /// 	需要在开始动画的时候执行（状态开还是关，一开始的）. 
	    /// </summary>
	    public Type Test(float nowT, bool useAniStateTime = true){
		    // Entering the gap after the last range returns FirstDisable once, and later calls
		    // return Ended. Because lastId starts at 0, a time before the first start gives
		    // Disable, not FirstDisable.
		    if(lastId == pointCnt - 2) return Type.Ended;
		    if(!useAniStateTime) nowT /= 2.0f;
		    for(int i = lastId; i < pointCnt - 1; ++i){
			    if(points[i] <= nowT && nowT <= points[i + 1]){
				    int lid = lastId;
				    lastId = i;
				    if(i % 2 != 0) return (lid != i) ? Type.FirstEnable : Type.Enable;
				        else return (lid != i) ? Type.FirstDisable : Type.Disable;
			    }
		    }
		    return Type.Ended;
	    }

	    public void Clear()
        {
		    lastId = 0;
	    }
    }}
