/*
 * Appends the device kind to the attached Text label. On the first start only (Global.bRestarted
 * false) it asks Android's UI mode service for the current mode type and stores whether it is
 * television in Global.bAndroidTV; restarts reuse the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

public class	CheckAndroidTV: MonoBehaviour
{

	void	Start() {
		Text Rendertext = GetComponent<Text>();
		if (Global.bRestarted == false)
        {
			Global.bAndroidTV = isAndroidTv();
		}
		Rendertext.text += (Global.bAndroidTV)? " AndroidTV detected" : " Mobile";
	}

	static public bool	isAndroidTv() {
		AndroidJavaClass   unityPlayer =
					new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject  activity =
					unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass   cContext =
					new AndroidJavaClass("android.content.Context");
		AndroidJavaObject  UI_MODE_SERVICE =
					cContext.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
		AndroidJavaObject  context = activity.Call<AndroidJavaObject>(
								"getSystemService", UI_MODE_SERVICE);
		int  mode_type = context.Call<int>("getCurrentModeType");

		AndroidJavaClass   cConfiguration =
					new AndroidJavaClass("android.content.res.Configuration");
		int  UI_MODE_TYPE_TELEVISION =
					cConfiguration.GetStatic<int>("UI_MODE_TYPE_TELEVISION");

		return (UI_MODE_TYPE_TELEVISION == mode_type);
	}
}
