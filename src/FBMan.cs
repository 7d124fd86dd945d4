/*
 * Wraps Facebook SDK setup, login, logout, app events, invites and friend challenges, logging each
 * outcome to _GM.instance.LogText. Init runs in Awake when online, or is deferred to Login
 * otherwise, and InitCallback restores an existing session. Both kinds of login set
 * Global.bLockedRestartOrExit. Their callbacks record the user ID and whether publish_actions was
 * granted in Global, where FBLeaderboard reads them. A read login reports to _GM and releases the
 * lock itself. A publish login hands its outcome to FBLeaderboard, which continues or abandons the
 * score save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Facebook;
using Facebook.Unity;
using UnityEngine.UI;

public class FBMan : MonoBehaviour
{

    public FacebookButton fbLoginButton;
    public FBLogoutButton fbLogoutButton;

    // permissions

    List<string> Basic_Permissions;
    /// <summary>
    /// Requested only by LoginWithPublishPermissions.
    /// </summary>
    List<string> Publish_Permissions;
    /// <summary>
    /// InviteNewFriend uses this with imageLink as the invite's app link and preview image.
    /// </summary>
    string appLink = "https://fb.me/YOUR_APP_LINK_ID";
    string imageLink = "http://media.game.example/images/tv_banner1280_720.png";


    /// <summary>
    /// Built in the constructor, which Unity runs when it creates the component, so both lists
    /// exist before Awake.
    /// </summary>
    public FBMan()
    {
        Basic_Permissions = new List<string>() {
        "user_friends"
    };

        Publish_Permissions = new List<string>() {
        "publish_actions",
    };

    }

    void Awake()
    {
        // Without Internet, init is skipped here, and Login runs it once the connection is back.
        if (!FB.IsInitialized && Global.bInternet)
        {
            // The SDK calls OnHideUnity when its UI hides or shows the game.
            FB.Init(InitCallback, OnHideUnity);
        }
    }

    public void Login()
    {
        if (Global.bInternet)
        {
            if (!FB.IsInitialized)
            {
                // Init was skipped at a start without Internet. It runs now, and the login follows it.
                FB.Init(() => { InitCallback(); Login(); }, OnHideUnity);
                return;
            }
            // The lock is held until LoginCallback, so a restart or quit requested meanwhile
            // waits.
            Global.bLockedRestartOrExit = true;
            FB.LogInWithReadPermissions(Basic_Permissions, LoginCallback);
        } else
        {
            // This assignment replaces the log text rather than appending to it.
            _GM.instance.LogText.text = "No Internet connection. Please check it and try again\n";
        }
    }

    public void LoginWithPublishPermissions()
    {
        if (Global.bInternet)
        {
            // The lock stays set until FBLeaderboard releases it, after the post or after a
            // cancelled or failed login.
            Global.bLockedRestartOrExit = true;
            FB.LogInWithPublishPermissions(Publish_Permissions, LoginWithPublishPermissionsCallback);
        }
        else
        {
            _GM.instance.LogText.text = "No Internet connection. Please check it and try again\n";
        }
    }

    public void Logout()
    {
        FB.LogOut();
        _GM.instance.LogText.text = "FB is logged OUT\n";
        _GM.instance.OnLogout();
    }

    public void LogScoreEvent(string eventName)
    {
        // Sends the current Global.iScore as the event's value.
        FB.LogAppEvent(eventName, Global.iScore);
    }

    public void InviteNewFriend()
    {
        FB.Mobile.AppInvite(
            new Uri(appLink),
            new Uri(imageLink),
            InviteCallback);
    }

    public void ChallengeFriend(List<string> friends)
    {
        // An empty list sends the request with the app_users filter instead of named recipients.
        if (friends.Count == 0)
        {
            // invite everyone
            FB.AppRequest(
                "Bet you can't beat my score!",
                null,
                new List<object>() { "app_users" },
                null,
                null,
                "TestData",        // Arbitrary data to associate with each request
                "Challenge your friends!",
                ChallengeCallback);
            return;
        }

        // Named recipients are passed through to; both forms report to ChallengeCallback.
        FB.AppRequest(
            message: "Bet you can't beat my score!",
            to: friends,
            filters: null,
            excludeIds: null,
            maxRecipients: null,
            data: "TestData",        // Arbitrary data to associate with each request
            title: "Challenge your friends!",
            callback: ChallengeCallback);
    }

    private void InitCallback()
    {
        if (Global.bInternet)
        {
            FB.ActivateApp();
        }

        // Cleared first, so it stays empty unless a live session is found.
        Global.sFBCurrentlyLoggedID = string.Empty;

        if (Global.bInternet)
        {
            if (FB.IsLoggedIn)
            {
                Global.sFBCurrentlyLoggedID = AccessToken.CurrentAccessToken.UserId;
                _GM.instance.LogText.text += "Current permissions list: " + Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions) + "\n";
                // SaveScore in FBLeaderboard posts only when this flag is true.
                Global.bPublishActionsEnabled = AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
                _GM.instance.OnLoginSuccessful();
            }
            else
            {
                _GM.instance.LogText.text += "FB is NOT logged in after INIT Callback\n";
            }
        }
        else
        {
            _GM.instance.LogText.text += "Logging FB out: No Internet connection\n";
            // If the connection dropped before this callback, the session is logged out and _GM is
            // told through Logout.
            Logout();
        }
        
    }

    /// <summary>
    /// When the SDK hides the game, time stops; when the game is shown again, _GM's stored time
    /// scale is put back into fTimeSpeed.
    /// </summary>
    private void OnHideUnity(bool isGameActive)
    {
        if (isGameActive)
        {
            _GM.instance.fTimeSpeed = _GM.instance.fStoredTimeScale;
        }
        else
        {
            Time.timeScale = 0.0f;
        }
    }



    #region Callbacks

    private void LoginCallback(ILoginResult result)
    {
        // Cleared so a cancelled or failed login leaves no earlier user ID behind.
        Global.sFBCurrentlyLoggedID = string.Empty;

        // Each of the three outcomes below releases the lock taken in Login.
        if (result.Cancelled)
        {
            Global.bLockedRestartOrExit = false;
            _GM.instance.LogText.text += "Login cancelled\n";
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Global.bLockedRestartOrExit = false;
            _GM.instance.LogText.text += "Login ERROR: " + result.Error + "\n";
        }
        else if (FB.IsLoggedIn)
        {
            Global.bLockedRestartOrExit = false;
            Global.sFBCurrentlyLoggedID = AccessToken.CurrentAccessToken.UserId;
            _GM.instance.LogText.text += "Current permissions list: " + Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions) + "\n";
            Global.bPublishActionsEnabled = AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
            _GM.instance.OnLoginSuccessful();
        }
        
    }

    private void LoginWithPublishPermissionsCallback(ILoginResult result)
    {
        if (result.Cancelled)
        {
            _GM.instance.LogText.text += "Login with publish permissions cancelled\n";
            _GM.instance.Leaderboard.OnUserCancelledFBLogin();
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            _GM.instance.LogText.text += result.Error + "\n";
            _GM.instance.Leaderboard.OnErrorDuringFBLogin();
        }
        else if (FB.IsLoggedIn)
        {
            _GM.instance.LogText.text += "FB has logged in with publish_actions.\n";
            // FBLeaderboard is told before the flag is refreshed; the post it starts doesn't read
            // bPublishActionsEnabled.
            _GM.instance.Leaderboard.OnLoginWithPublishPermissionSuccessful();           
            Global.bPublishActionsEnabled = AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
        }

    }

    private void InviteCallback(IAppInviteResult result)
    {
        if (result.Cancelled)
        {
            _GM.instance.LogText.text += "Invitation was cancelled\n";
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            _GM.instance.LogText.text += "Error inviting: " + result.Error + "\n";
        }
        else
        {
            _GM.instance.LogText.text += "Invitation sent: " + result.RawResult + "\n";
        }
    }

    private void InviteAppRequestCallback(IAppRequestResult result)
    {
        if (result.Cancelled)
        {
            _GM.instance.LogText.text += "Invitation was cancelled\n";
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            _GM.instance.LogText.text += "Error inviting: " + result.Error + "\n";
        }
        else
        {
            _GM.instance.LogText.text += "Invitation sent: " + result.RawResult + "\n";
        }
    }

    /// <summary>
    /// Receives the result of either AppRequest form in ChallengeFriend.
    /// </summary>
    private void ChallengeCallback(IAppRequestResult result)
    {
        if (result.Cancelled)
        {
            _GM.instance.LogText.text += "Challenge was cancelled\n";
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            _GM.instance.LogText.text += "Error challenging: " + result.Error + "\n";
        }
        else
        {
            _GM.instance.LogText.text += "Challenge sent: " + result.RawResult + "\n";
        }
    }
    #endregion
}
