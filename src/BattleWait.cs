/*
 * A coroutine wait whose remaining time is counted down by elapsed real time multiplied by the
 * shared static timeScale, and frozen while the shared static isPause is set.
 */
using UnityEngine;

public class BattleWait : CustomYieldInstruction {
    private static bool _isPause;

    private float startTime;
    private float waitTime;

    private static float _timeScale = 1.0f;

    public BattleWait(float time) {
        waitTime = time;
        startTime = Time.time;
    }

    public override bool keepWaiting {
        get {
            // While paused startTime keeps moving, so the paused span is not subtracted on the
            // first unpaused check.
            if (_isPause) { startTime = Time.time; return true; }

            // For example, with 3 s remaining, timeScale 2 and 1 s elapsed, 1 s remains.
            waitTime -= (Time.time - startTime) * _timeScale;
            startTime = Time.time;

            if (waitTime <= 0.0f) {
                return false;
            }

            return true;
        }
    }

    public static float timeScale {
        get { return _timeScale; }
        set { _timeScale = value; }
    }

    public static bool isPause {
        get { return _isPause; }
        set { _isPause = value; }
    }
}
