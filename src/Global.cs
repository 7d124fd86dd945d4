using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class Global
{
    public const int UPIC_SIZE = 128;

    // GLOBALS INITIALIZATION

    public static Color UITextColor = new Color(166 / 255f, 73 / 255f, 85 / 255f);
    public static Color UIUserHighlightColor = new Color(83 / 255f, 146 / 255f, 1f);


    /// <summary>
    /// Selects only layer 8.
    /// </summary>
    public static LayerMask lMask = 1 << 8;
    public static int lod = 2;                                      // what level of detail do we show in our settings
    public static int currentFPS = 0;
    public static bool bSoundActive = true;                         // sound is active by default

    public static bool bRestarted = false;                          // we're in game?
    public static int iRestartsCounter = 0;                         // how many times we've been resting since last ad? (for ad frequency)
    public static int iHighScore = 0;
    public static int iScore = 0;                                   // what's the current score?
    public static int iDaysSinceLastUserpicUpdated;

    public static bool bFirstLaunch = true;                         // only initialize the time to spawn text objects once so the game is harder

#region powerupActivationComboValues
    /// <summary>
    /// Ascending score thresholds.
    /// </summary>
    public static int[] Milestones = { 25, 75, 125, 200, 300, 500 };
#endregion

#region reviveparams
    public static int iReviveCount = 0;                             // how many revives have we bought in this game?
    public static int iRevivesUsed = 0;                             // how many of our revives have been used?
#endregion
#region controlparams
    public static bool bAccelerometerInputEnabled = true;
    public static bool bGamepadInputEnabled = true;
#endregion
#region stringref
    public static int iMusicTimesamples = 0;

    public static string sFBCurrentlyLoggedID = string.Empty;          // keeps track of the last logged in userID (NOT stored in player prefs)
    public static bool bSameUserRelogged = false;                   // checks if the same user has relogged
    public static Dictionary<string, int> ScoreCache = new Dictionary<string, int>();                 // maps <userID, score>
    public static Dictionary<string, Texture2D> UserpicCache = new Dictionary<string, Texture2D>();   // maps <userID, Texture2D> since changing from text2d to texture2d saves TONS of resources
    public static float fBatteryLevel = 0;
    public static string sFBLeaderID = string.Empty;           // userpic dict key of the highest scorer (or being the currently logged user)
    public static int iFBHighScore = 0;                         // leader high score
    public static bool bPublishActionsEnabled = false;          // needed to publish to facebook feed

    public static bool bLockedRestartOrExit = false;            // are we doing an animation that prevents us from going into playmode? (watching video, popping dialog etc)

    /////// FACEBOOK DATA STORAGE

    public static List<string> PictureReadingQueue = new List<string>();     // list of pictures we're currently reading from FB
    public static int iUserpicReadingCount = 0;                 // how many userpics are currently being read


    // UI SCALING RELATED

    public static float ui_ratio = 1.0f;    // default image ratio, scale everything by 2 if 2x wider than reference

    public static bool bAndroidTV = false;
    public static bool bTutorialRunning = false;
    public static bool bInternet = true;                        // do we have an internet connection?

#endregion

#region stringref
    public static void UpdateBatteryLevel()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                // Reads the sticky battery broadcast: passing a null receiver to registerReceiver
                // returns the last BATTERY_CHANGED intent without registering anything.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {

                    if (jc != null)
                    {
                        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            if (currentActivity != null)
                            {
                                using (AndroidJavaObject intent = new AndroidJavaObject("android.content.IntentFilter", "android.intent.action.BATTERY_CHANGED"))
                                {
                                    using (AndroidJavaObject batteryStatus = currentActivity.Call<AndroidJavaObject>("registerReceiver", null, intent))
                                    {
                                        int level = batteryStatus.Call<int>("getIntExtra", "level", -1);
                                        int scale = batteryStatus.Call<int>("getIntExtra", "scale", -1);
                                        // If either extra is missing, 50% is reported instead.
                                        if (level == -1 || scale == -1)
                                        {
                                            Global.fBatteryLevel = 50.0f;
                                            return;
                                        }
                                        else
                                        {
                                            // Level over scale as a percent: 45 of 50 gives 90.
                                            Global.fBatteryLevel = ((float)level / scale) * 100.0f;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Unity Remote
            }
        }
        // Reached off Android or when the Java calls throw, which reports a full battery.
        Global.fBatteryLevel = 100.0f;
    }
    public static void StoreLod(int lodValue)
    {
        lod = lodValue;
        // Not saved with PlayerPrefs.Save here.
        PlayerPrefs.SetInt("LOD", lodValue);
    }
#endregion
}
