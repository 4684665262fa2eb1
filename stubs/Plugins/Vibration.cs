// Stand-in for the phone's vibrator: each request is only logged.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        Debug.Log("[Vibration] " + milliseconds + " ms");
    }

    public static void Vibrate(long[] pattern, int repeat)
    {
        Debug.Log("[Vibration] pattern " + string.Join(",", pattern) + " repeat " + repeat);
    }

    public static void Cancel()
    {
        Debug.Log("[Vibration] cancel");
    }
}
