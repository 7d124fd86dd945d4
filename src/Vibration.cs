using UnityEngine;

/// <summary>
/// Vibrates the Android device through its "vibrator" system service.
/// </summary>
public static class Vibration
{
	/// <summary>
	/// Alternating off and on durations in milliseconds; repeat is the index to loop from, or -1
	/// to play the pattern once.
	/// </summary>
	public static void Vibrate(long[] pattern, int repeat)
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		using (AndroidJavaObject vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator"))
		{
			vibrator.Call("vibrate", pattern, repeat);
		}
	}
}
