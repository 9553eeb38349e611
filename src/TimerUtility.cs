/*
 * Measures game time in seconds from a start mark taken from Time.time; calling ResetTimer or
 * StartTimer moves that mark to now.
 */
using UnityEngine;

public class TimerUtility
{
    private float mStartTime = 0.0f;
    private float mLastTime = 0.0f;

    public TimerUtility()
    {
       
    }

    public void StartTimer()
    {
        ResetTimer();
        mLastTime = Time.time;
    }

    public void ResetTimer()
    {
        mStartTime = Time.time;
    }

    public float GetElapsedTimeFromStart()
    {
        float timeElapsed = Time.time - mStartTime;
        return timeElapsed;
    }
}
