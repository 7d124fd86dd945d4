/*
 * These tests run the game against the in-memory GraphServer. "signin" sets who the login dialog
 * returns, and the game's own buttons start the login, requests and dialogs. BobLeads followed by
 * AnaFollows in one save directory builds a two-player leaderboard that the later tests read.
 * Assertions match "log:", "app event:" and inspection lines in the output. Output is often split
 * on a command echo such as "> net on" so a check covers only one phase of the run.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The social network: sign-in, leaderboard, score saving, userpics, invites, logout and app events.</summary>
public class SocialTests
{
    /// <summary>Bob signs in, plays a run of 95 and saves it, then signs out.</summary>
    static readonly string[] BobLeads = { "signin 1002 Bob", "click FacebookButton", "wait 1", "type ScoreField 90", "send DebugCommands SetScore",
        "tap 960", "wait 14", "tap 960", "wait 1", "click FBLogoutButton", "wait 1" };
    /// <summary>Ana, a new user, signs in, plays a run of 35 and saves it.</summary>
    static readonly string[] AnaFollows = { "signin 1001 Ana", "click FacebookButton", "wait 1", "type ScoreField 30", "send DebugCommands SetScore",
        "wait 14", "tap 960", "wait 1" };

    /// <summary>
    /// Bob's run of 95 is saved first, then Ana's 35, so /app/scores, which sorts by descending
    /// score, lists Bob first.
    /// </summary>
    static string Both(string dir, params string[] then) => Play.RunIn(dir, BobLeads.Concat(AnaFollows).Concat(then).ToArray());

    [Fact]
    public void SignInShowsPermissionsSwapsTheButtonsAndReadsTheLeaderboard()
    {
        var output = Play.Run("signin 1001 Ana", "wait 0.5", "click FacebookButton", "wait 1", "show", "inspect FacebookButton", "inspect FBLogoutIcon");
        Assert.Contains("log: FB is NOT logged in after INIT Callback", output);
        Assert.Contains("app event: fb_mobile_activate_app", output);
        // The stub's login grants public_profile and then adds each asked permission not already
        // granted. A read login asking for user_friends therefore yields this list.
        Assert.Contains("log: Current permissions list: public_profile,user_friends", output);
        Assert.Contains("log:  ----- REQUESTING LEADERBOARD -----", output);
        // The text before "FBLogoutIcon:" holds the FacebookButton inspection, which is now
        // hidden; the text after it holds the logout icon, which is now shown.
        Assert.Contains("MeshRenderer: enabled=False", output.Split("FBLogoutIcon:")[0]);
        Assert.Contains("MeshRenderer: enabled=True", output.Split("FBLogoutIcon:")[1]);

        // "signin cancel" leaves SigninId null, so the login answers Cancelled and the sign-in
        // button stays visible.
        output = Play.Run("signin cancel", "click FacebookButton", "wait 1", "show", "inspect FacebookButton");
        Assert.Contains("log: Login cancelled", output);
        Assert.Contains("MeshRenderer: enabled=True", output);

        output = Play.Run("net off", "signin 1001 Ana", "wait 1", "show", "click FacebookButton", "send FBMan Login", "wait 1", "show", "inspect FacebookButton",
            "net on", "wait 1", "click FacebookButton", "wait 1", "show");
        // Only the offline phase is checked here. The stub's login fails with no Internet, and the
        // test expects no activate-app event before the network returns.
        var offline = output.Split("> net on")[0];
        Assert.DoesNotContain("app event: fb_mobile_activate_app", offline);
        Assert.Contains("triggers={DisabledButtonPressed: 1}", offline);
        Assert.Contains("log: No Internet connection. Please check it and try again", offline);
        Assert.Contains("log: Current permissions list: public_profile,user_friends", output.Split("> net on")[1]);
    }

    [Fact]
    public void TheLeaderboardShowsPlayersHighestFirstWithTheLeaderOnTheCup()
    {
        var output = Both(Saved.Returning(), "show", "inspect FBUserpicInstance(Clone)0", "inspect FBUserpicInstance(Clone)1", "inspect RecordCup", "inspect RecordSign", "inspect Stars_1");
        Assert.Contains("log: LEADERBOARD contains: 2 users", output);
        // The two splits isolate the text between the slot 0 and slot 1 inspections, where the
        // leader, Bob (1002), must be.
        Assert.Contains("iD=\"1002\"", output.Split("FBUserpicInstance(Clone)1:")[0].Split("FBUserpicInstance(Clone)0:").Last());
        Assert.Contains("_HighlightedColor=RGBA(0.30, 0.60, 1.00, 1.00)", output.Split("FBUserpicInstance(Clone)1:").Last());
        Assert.Contains("iD=\"1001\"", output.Split("FBUserpicInstance(Clone)1:").Last());
        Assert.Contains("RecordCup: active at (191.5, 31.0, 2.0)", output);
        // The best shown is 35, the signed-in player's own score, even though Bob leads.
        Assert.Equal("35", Play.Last(output, "best"));
        Assert.Contains("RecordSign: active at (41.5, 19.0, 2.0)", output);
        Assert.Contains("Stars_1: active", output);
    }

    [Fact]
    public void ScoresAreSavedAfterThePublishPermissionOrLocallyWithoutInternet()
    {
        // Take(7) ends after the 14-second run, before Bob taps again or signs out.
        var output = Play.RunIn(Saved.Returning(), BobLeads.Take(7).Concat(new[] { "inspect DisclaimerDialogue", "tap 960", "wait 0.1", "show", "wait 1", "show", "inspect RecordSign" }).ToArray());
        Assert.Contains("parameters={Speed: 1}", output);
        // The login asked only for read permissions, so publish_actions is missing, and the stub's
        // POST /me/scores would refuse the save anyway.
        Assert.Contains("log: Cannot Save the Score to FB - No publish_actions permission!", output);
        Assert.Equal(new[] { "state: lost", "state: counting" }, output.Split('\n').Where(l => l.StartsWith("state:")));
        Assert.Contains("log: LEADERBOARD contains: 1 users", output);
        Assert.Contains("log: Facebook BEST score... 95", output);
        Assert.Contains("RecordSign: active at (-46.0, 38.0, 2.0)", output);

        output = Both(Saved.Returning(), "type ScoreField 50", "send DebugCommands SetScore", "wait 14", "tap 960", "show", "wait 1", "show");
        // Only the text after the last "> wait 1" is read, so the best value comes from the
        // leaderboard re-read after the save.
        var score = Play.Last(output.Split("> wait 1").Last(), "best");
        Assert.True(int.Parse(score) > 50);
        Assert.Contains("log: Attempt to save FB Score: " + score, output);
        Assert.Contains("log: Facebook BEST score... " + score, output.Split("> wait 1").Last());

        var dir = Saved.Returning();
        // With the network off during the run, the distance must be saved locally as HighScore.
        output = Play.RunIn(dir, "signin 1001 Ana", "click FacebookButton", "wait 1", "tap 960", "net off", "wait 14", "show", "tap 960");
        Assert.Contains("HighScore\t" + Play.Last(output, "distance"), Saved.Prefs(dir));
    }

    [Fact]
    public void UserpicsComeFromTheCacheThenTheFileThenTheGraphAPI()
    {
        var dir = Saved.Returning();
        // Within the first session the picture is served from the cache and written to 1002.png.
        var output = Both(dir, "show", "key Escape");
        Assert.Contains("Userpic 1002 Reading ENDED *** CACHE HIT", output);
        Assert.True(File.Exists(Path.Combine(dir, "1002.png")));
        // The next session in the same directory reads the picture from that file.
        output = Play.RunIn(dir, BobLeads.Take(9).Append("show").ToArray());
        Assert.Contains("Userpic 1002 Reading ENDED *** READ FROM LOCAL FILE", output);
        // A LastUserpicUpdate three days old, written in the current culture's date format, makes
        // the file count as stale, so the picture is read from the Graph API again.
        File.AppendAllText(Path.Combine(dir, "PlayerPrefs.txt"), "LastUserpicUpdate\t" + System.DateTime.Now.AddDays(-3) + "\n");
        output = Play.RunIn(dir, BobLeads);
        Assert.Contains("1002 file exists, but it's too old, re-reading from FB...", output);
    }

    [Fact]
    public void TheLeaderboardViewExpandsAndSwapsTheHighlightOnlyWhenSignedIn()
    {
        // Signed out, the leaderboard button does not expand the list, and SoundButton still leads
        // the active buttons.
        var output = Play.Run("click OptionsButton", "wait 1", "click LeaderboardButton", "inspect OptionsMenu");
        Assert.Contains("ActiveButtons=[SoundButton", output);
        output = Both(Saved.Returning(), "click OptionsButton", "wait 1", "click LeaderboardButton", "wait 1", "inspect FBUserpicInstance(Clone)1", "inspect OptionsMenu",
            "key DownArrow", "wait 1", "inspect FBUserpicInstance(Clone)1", "inspect OptionsMenu", "key UpArrow", "wait 1", "inspect FBUserpicInstance(Clone)1");
        // Splitting on "> key " gives three pieces: before DownArrow, between the two keys, and
        // after UpArrow.
        var parts = output.Split("> key ");
        Assert.Contains("Active=True", parts[0]);
        Assert.Contains("ActiveButtons=[FBUserpicInstance(Clone)3", parts[0]);
        Assert.Contains("Active=False", parts[1]);
        Assert.Contains("ActiveButtons=[SoundButton", parts[1]);
        Assert.Contains("Active=True", parts[2]);
    }

    [Fact]
    public void InvitesAndChallengesAreSentOrCancelled()
    {
        var output = Both(Saved.Returning(), "click AddFriendButton", "click FBUserpicInstance(Clone)2", "click FBUserpicInstance(Clone)1", "wait 1", "show",
            "click FBLogoutButton", "wait 1", "signin 1002 Bob", "click FacebookButton", "wait 1", "click FBUserpicInstance(Clone)1", "wait 1", "show",
            "signin cancel", "click AddFriendButton", "wait 1", "show");
        var log = output.Split('\n').Where(l => l.StartsWith("log: Invitation") || l.StartsWith("log: Challenge")).ToArray();
        // The two invitations come from Ana's clicks, the challenge comes from Bob clicking Ana in
        // slot 1, and the cancellation comes from the last dialog with no sign-in set.
        Assert.Equal(4, log.Length);
        Assert.StartsWith("log: Invitation sent", log[0]);
        Assert.StartsWith("log: Invitation sent", log[1]);
        // The request number is the stub's counter after its pre-increment, so the first request
        // is "1". The "to" list joins the single ID, 1001.
        Assert.StartsWith("log: Challenge sent: {\"request\":\"1\",\"to\":\"1001\"", log[2]);
        Assert.Equal("log: Invitation was cancelled", log[3]);
    }

    [Fact]
    public void LogoutEmptiesTheSlotsAndGoesBackToTheLocalBest()
    {
        var output = Both(Saved.Returning("HighScore\t5"), "click FBLogoutButton", "wait 1", "show", "inspect FBUserpicInstance(Clone)1", "inspect RecordCup",
            "signin 1001 Ana", "click OptionsButton", "wait 1", "key LeftArrow", "key LeftArrow", "key LeftArrow", "key Return", "wait 1", "show");
        Assert.Contains("log: FB is logged OUT", output);
        // Substring(6) drops the "best: " prefix. The first such line must show the local
        // HighScore of 5.
        Assert.Equal("5", output.Split('\n').First(l => l.StartsWith("best: ")).Substring(6));
        Assert.Contains("FBUserpicInstance(Clone)1: inactive", output);
        Assert.Contains("RecordCup: active at (-66.7, 31.0, 2.0)", output);
        // The three LeftArrows and Return in the options menu must start a new sign-in.
        Assert.Contains("log: Current permissions list:", output.Split("> signin 1001 Ana").Last());
    }

    [Fact]
    public void EachStarTierLogsItsAppEventOnceEver()
    {
        var dir = Saved.Returning("HighScore\t5");
        var output = Play.RunIn(dir, "type ScoreField 30", "send DebugCommands SetScore", "tap 960", "wait 14", "send EndgameMenuManager EndgameScreenStart",
            "send EndgameMenuManager EndgameScreenReady", "wait 1", "show", "inspect Star1", "inspect EndgameScore", "inspect NewLeaderSound",
            "send EndgameMenuManager EndgameScreenReady", "wait 1", "show", "key Escape");
        var distance = Play.Last(output, "distance");
        Assert.Contains("text=\"" + distance + "\"", output);
        Assert.Contains("Star1: active", output);
        Assert.Contains("enabled=True", output.Split("Star1:")[1].Split("EndgameScore:")[0]);
        Assert.Equal(1, Saved.Number(output, "plays"));
        // The stub records a logged value as the event name, a space, and the value, so tier 1 is
        // logged with the run's distance exactly once.
        Assert.Equal(new[] { "app event: fb_mobile_reached_score_tier_1 " + distance }, output.Split('\n').Where(l => l.StartsWith("app event: fb_mobile_reached")));
        // A second run in the same directory must not log the tier again.
        output = Play.RunIn(dir, "type ScoreField 30", "send DebugCommands SetScore", "tap 960", "wait 14", "send EndgameMenuManager EndgameScreenReady", "wait 1", "show");
        Assert.DoesNotContain("app event: fb_mobile_reached", output);
    }
}
