/*
 * Averages the frame rate only over frames where Time.timeScale exceeds 0.95, which leaves slowed
 * or paused time out. FPS divides frames by accumulated seconds, so 60 frames over 1.2 s give 50,
 * and it returns -1 before any time has been counted.
 */
using UnityEngine;

namespace LocalUtils{
    /// <summary>
    /// Pausable F p s detector.
    /// 做帧率检测的. 
    /// </summary>
    public sealed class PausableFPSDetector{
	    private int frame;
	    private float accSec;

	    public PausableFPSDetector(){}

	    public void Update(){
		    if(Time.timeScale > 0.95f){
			    frame++;
			    accSec += Time.deltaTime;
		    }
	    }

	    public void Clear (){
		    frame = 0;
			accSec = 0.0f;
	    }
		
	    public float FPS {
		    get {
				if(accSec == 0.0f) return -1.0f;
				return frame / accSec;
			}
	    }

		public float AccSec { get {
				return accSec;
			} }
    }}
