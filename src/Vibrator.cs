/*
 * Wraps the Android system vibrator service, fetched from Unity's current activity at
 * construction, and forwards vibrate and cancel calls to it by name.
 */
using UnityEngine;

public class Vibrator
{
    private AndroidJavaObject vibrator;
    AndroidJavaClass VibratorClass = new AndroidJavaClass("android.os.Vibrator");
    AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    private AndroidJavaObject currentActivity
    {
        get { return UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"); }
    }

    public Vibrator()
    {
        vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
    }
    public void vibrate(long milliseconds)
    {
        vibrator.Call("vibrate", milliseconds);
    }
    public void vibrate(long[] pattern, int repeat)
    {
        // The pattern and repeat index are passed to the Java vibrate(long[], int) overload.
        vibrator.Call("vibrate", pattern, repeat);
    }
    public void cancel()
    {
        vibrator.Call("cancel");
    }
}
