/*
 * Singleton MonoBehaviour that tracks a pause flag and, for game time and real time, the total
 * time spent paused. It offers clocks that leave paused intervals out, plus coroutine waits that
 * stall while paused. The waits and Time01 all read the shared paused field, so setting Paused
 * from anywhere freezes them.
 */
using UnityEngine;
using System.Collections;

public sealed class PauseGame : SingletonBehaviour<PauseGame> {
  private const float MIN_TIME_EPS = 0.001f;

  public delegate bool Signal ();

  private bool paused;
  private float pauseTime;
  private float pauseRealTime;
  private float startPauseTime = 0.0f;
  private float startPauseRealTime = 0.0f;

  // This property provide information whether game has been paused.
  // Writing boolean value will change pause state. Ex.:
  // PauseGame.instance.Paused = false;
  public bool Paused {
    get { return paused; }
    set {
      // Only real transitions touch the timers, so setting the same value twice counts no pause
      // twice. Example: pause at Time.time 10, resume at 13, pauseTime grows by 3, and GameTime at
      // 20 reads 17.
      if (!paused && value != false) {
        startPauseTime = Time.time;
        startPauseRealTime = Time.realtimeSinceStartup;
      } else if (paused && !value) {
        pauseTime += Time.time - startPauseTime;
        pauseRealTime += Time.realtimeSinceStartup - startPauseRealTime;
      }
      paused = value;
    }
  }

  // This value represents the time at which update was called.
  // Timebase of the value changes with the pause state
  public float GameTime {
    get { return Time.time - pauseTime; }
  }

  public float RealTime {
    get { return Time.realtimeSinceStartup - pauseRealTime; }
  }
 
    private IEnumerator _WaitForPause () {
        while (true) {
            if (!paused) {
                break;
            }
            yield return null;
        }
    }
   
    private IEnumerator _WaitFor(Signal signal) {
        while (true) {
            if (signal() && !paused) {
                 break;
            }
            yield return null;
        }
    }

    private IEnumerator _WaitForRealTime(float seconds) {
        float time = seconds;
        float updateTime = Time.realtimeSinceStartup;
        // updateTime is refreshed every frame, paused or not, so frames spent paused are never
        // subtracted. MIN_TIME_EPS ends the loop once the remainder is negligible.
        while (time > MIN_TIME_EPS) {
            if (!paused) {
                time -= Time.realtimeSinceStartup - updateTime;
            }
            updateTime = Time.realtimeSinceStartup;
            yield return null;
        }
    }
    
    private IEnumerator _WaitForTime(float seconds) {
        float time = seconds;
        float updateTime = Time.time;
        while (time > MIN_TIME_EPS) {
            if (!paused) {
                time -= Time.time - updateTime;
            }
            updateTime = Time.time;
            yield return null;
        }
    }

    public Coroutine Wait() {
        return StartCoroutine(_WaitForPause());
    }

    public Coroutine WaitForRealTime(float seconds) {
        return StartCoroutine(_WaitForRealTime(seconds));
    }

    public Coroutine WaitFor(Signal signal) {
        return StartCoroutine(_WaitFor(signal));
    }

    public Coroutine WaitForTime(float seconds) {
        return StartCoroutine(_WaitForTime(seconds));
    }

    /// <summary>
    /// Reports progress from 0 to 1 to the handler over duringTime. Example: start at 5 with
    /// duration 2; at 6 the handler gets 0.5. A duration of zero or less reaches endTime at once
    /// and reports only 1, so no division happens.
    /// </summary>
    public IEnumerator Time01(float duringTime, bool useRealTime, System.Action<float> handler) {
        var startTime = useRealTime ? RealTime : GameTime;
        var endTime = startTime + duringTime;
        while (true) {
            var time = useRealTime ? RealTime : GameTime;
            if (time >= endTime) {
                handler(1);
                break;
            }
            var passed = time - startTime;
            var psPassed = passed / duringTime;
            handler(Mathf.Clamp01(psPassed));
            // Waiting on Wait() makes each step stall while the game is paused.
            yield return Wait();
        }
    }
}
