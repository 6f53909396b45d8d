/*
 * Tells whether the device lets the screen rotate by itself: on Android it reads the system's
 * auto-rotate setting; other platforms have no such setting and always allow it.
 */
using UnityEngine;

public static class AndroidRotationLockUtil {
	public static bool AllowAutorotation () {
#if UNITY_ANDROID && !UNITY_EDITOR
		using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var settings = new AndroidJavaClass("android.provider.Settings$System")) {
			var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			var resolver = activity.Call<AndroidJavaObject>("getContentResolver");
			return settings.CallStatic<int>("getInt", resolver, "accelerometer_rotation", 0) == 1;
		}
#else
		return true;
#endif
	}
}
