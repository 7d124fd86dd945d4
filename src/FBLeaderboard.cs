/*
 * Reads the app's score list from the Graph API into the UserpicManager's userpic and score slots,
 * and posts the player's score. Reading needs only a login, while posting needs the
 * publish_actions permission. A save sets Global.bLockedRestartOrExit so that restart and quit in
 * Controls wait for it; the lock is released by a successful post, or by a cancelled or failed
 * publish login reported from FBMan. Each read refills Global.ScoreCache and records the leader's
 * ID and score in Global.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Facebook;
using Facebook.Unity;
using UnityEngine.UI;

[RequireComponent(typeof(FBMan))]
public class FBLeaderboard : MonoBehaviour
{
    public LeaderboardButton leaderboardButton;
    public bool bIsReady;

    FBUser fbUser;

    /// <summary>
    /// FBMan calls this after a publish login succeeds; the post starts at once and the lock stays
    /// held until PushUserScoreCallback.
    /// </summary>
    public void OnLoginWithPublishPermissionSuccessful()
    {
        _GM.instance.LogText.text += " LOGIN WITH publish_actions SUCCESSFUL, Saving Player's Score on FB...\n";
        PushUserScore();
    }

    /// <summary>
    /// The save is abandoned, so the lock is released now rather than left to the restart timeout.
    /// </summary>
    public void OnUserCancelledFBLogin()
    {
        _GM.instance.LogText.text += "CANNOT Save the score: The User cancelled LOGIN with publish_actions\n";
        Global.bLockedRestartOrExit = false;
    }

    public void OnErrorDuringFBLogin()
    {
        _GM.instance.LogText.text += "CANNOT Save the score: Some ERROR happened during LOGIN with publish_actions\n";
        Global.bLockedRestartOrExit = false;
    }

    void Start()
    {
        // Resets the userpic reading counter before the first leaderboard request.
        Global.iUserpicReadingCount = 0;
        ReadLeaderboard();
    }

    public void ReadLeaderboard()
    {
        bIsReady = false;
        // read leaderboard even without publish_permissions
        if (FB.IsLoggedIn)
        {
            _GM.instance.LogText.text += " ----- REQUESTING LEADERBOARD -----\n";
            string query = "/app/scores";
            // The response arrives asynchronously in ReadLeaderboardCallback.
            FB.API(query, HttpMethod.GET, ReadLeaderboardCallback, null);
        }
        else
        {
            _GM.instance.LogText.text += " ----- LEADERBOARD is NOT AVAILABLE - NO FB LOGIN -----\n";
        }
    }

    public void SaveScore()
    {
        if (FB.IsLoggedIn)
        {
            // The lock is taken before anything else, so a restart or quit requested now waits for
            // the outcome.
            Global.bLockedRestartOrExit = true;
            _GM.instance.LogText.text += "Attempt to save FB Score: " + Global.iScore.ToString() + "\n";
            if (!Global.bPublishActionsEnabled)
            {
                _GM.instance.LogText.text += "Cannot Save the Score to FB - No publish_actions permission!\n";
            }
            else
            {
                PushUserScore();
            }
        }
        else
        {
            _GM.instance.LogText.text += "Cannot Save the Score to FB - NO FB LOGIN!\n";
        }

    }


    public void PushUserScore()
    {
        Dictionary<string, string> scoreData;
        // The score goes as a single form field named score, holding its decimal text.
        scoreData = new Dictionary<string, string> { { "score", Global.iScore.ToString() } };
        FB.API("/me/scores", HttpMethod.POST, PushUserScoreCallback, scoreData);
    }




    void ReadLeaderboardCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            // Entries are used in the order returned, and index 0 is treated as the leader.
            List<object> scores = result.ResultDictionary["data"] as List<object>;
            _GM.instance.LogText.text += "LEADERBOARD contains: " + scores.Count.ToString() + " users\n";

            Global.ScoreCache.Clear();

            int i = 0;
            // maxLeaders is the index of the last slot. Slots below it always get the top entries,
            // and the last slot shows entry maxLeaders only if the logged-in user is already among
            // the shown entries; otherwise it holds the user's own entry. For example, with
            // maxUsers 5 and the user at index 6, entries 0–3 fill slots 0–3 and the user fills
            // slot 4.
            int maxLeaders = _GM.instance.UserpicManager.maxUsers - 1;
            bool bLocalUserIsStillTop = false;

            foreach (object Score in scores)
            {
                Dictionary<string, object> Entry = Score as Dictionary<string, object>;
                Dictionary<string, object> User = Entry["user"] as Dictionary<string, object>;
                fbUser = new FBUser();
                fbUser.FullName = User["name"].ToString();
                fbUser.ID       = User["id"].ToString();

                // This is checked before the slot logic, so a user sitting exactly at index
                // maxLeaders counts as shown and fills the last slot normally.
                if (fbUser.ID == Global.sFBCurrentlyLoggedID && i <= maxLeaders)
                {
                    bLocalUserIsStillTop = true;
                }

                fbUser.Score = Convert.ToInt32(Entry["score"]);

                Global.ScoreCache.Add(fbUser.ID, fbUser.Score); // if the player continues to play, the score needs to be updated if it has changed
                
                
                // The first entry sets the global leader and the high score.
                if (i == 0)
                {
                    Global.sFBLeaderID = fbUser.ID;
                    Global.iFBHighScore = fbUser.Score;
                } //save the highscore


                // The last slot is kept free for the logged-in user, and i still advances so that
                // later entries count past it.
                if (i == maxLeaders && !bLocalUserIsStillTop)
                {
                    i++;
                    continue;
                }

                if (i <= maxLeaders) // normal plug of user data
                {
                    _GM.instance.UserpicManager.fbUserpicInstances[i].ID    = fbUser.ID;
                    _GM.instance.UserpicManager.fbScoresInstances[i].text   = fbUser.Score.ToString();

                    Color tmpScore  = _GM.instance.UserpicManager.fbScoresInstances[i].color;
                    // The score text is shown for the leader or when the slot's userpic is Active,
                    // and is hidden otherwise.
                    tmpScore.a      = ((i == 0) || _GM.instance.UserpicManager.fbUserpicInstances[i].Active) ? 1f : 0f;
                    _GM.instance.UserpicManager.fbScoresInstances[i].color = tmpScore;
                }
                else if(!bLocalUserIsStillTop && fbUser.ID == Global.sFBCurrentlyLoggedID)
                {
                    // The user ranks below the visible slots, so their entry goes into the
                    // reserved last slot.
                    _GM.instance.UserpicManager.fbUserpicInstances[maxLeaders].ID   = fbUser.ID;
                    _GM.instance.UserpicManager.fbScoresInstances[maxLeaders].text  =  fbUser.Score.ToString();

                    Color tmpScore   = _GM.instance.UserpicManager.fbScoresInstances[maxLeaders].color;      
                    tmpScore.a      = ((i == 0) || _GM.instance.UserpicManager.fbUserpicInstances[maxLeaders].Active) ? 1f : 0f;
                    _GM.instance.UserpicManager.fbScoresInstances[maxLeaders].color = tmpScore;
                }

                i++;
            }

            _GM.instance.LogText.text += "Leaderboard callback processed\n";
             // The game manager is notified only after a successful read.
             _GM.instance.OnLeaderboardIsReady();
        }
        else
        {
            _GM.instance.LogText.text += "Read Leaderboard error: " + result.Error + "\n";
        }
    }

    void PushUserScoreCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            _GM.instance.LogText.text += "FB Push User score done: " + result.RawResult + "\n";            
            Global.bLockedRestartOrExit = false;
        }
        else
        {
            _GM.instance.LogText.text += "FB Push User score ERROR: " + result.Error + "\n";
            // On failure the score is saved locally instead; this branch doesn't touch the lock.
            _GM.instance.SaveLocalHighscore();
        }
    }
}
