/*
 * Each test starts the game as a separate process in a save folder, types commands into it, and
 * checks the printed output and the saved prefs. Most runs use Saved.Returning so the first-launch
 * flow is skipped. Play.Last reads the value from the latest printed "key: " line. Saved.Number
 * reads the latest " name=" value. Because Play.RunIn appends stderr after stdout, "latest" means
 * latest in that combined text.
 */
using Xunit;

/// <summary>The core run, from the start command on typed input.</summary>
public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuWithTheSavedBest()
    {
        // A fresh save folder has no prefs file, so the menu shows a best of 0 and no counter.
        var output = Play.Run("show");
        Assert.Equal("hidden", Play.Last(output, "counter"));
        Assert.Equal("0", Play.Last(output, "best"));
        Assert.Equal("menu", Play.Last(output, "state"));
        Assert.Equal("42", Play.Last(Play.RunIn(Saved.Returning("HighScore\t42"), "show"), "best"));
    }

    [Theory]
    [InlineData("tap 960")]
    [InlineData("key Return")]
    [InlineData("button JB0")]
    [InlineData("click StartButton")]
    public void EachStartInputCountsDownAndWalks(string start)
    {
        // The show after each wait samples the countdown at a known time. The extra tap 960 falls
        // inside the countdown, and the sequence below shows that it does not restart the count.
        var output = Play.RunIn(Saved.Returning(), "gamepad Pad", "wait 0.5", start, "wait 0.5", "show", "tap 960",
            "wait 1", "show", "wait 1", "show", "wait 0.5", "show", "wait 3", "show", "inspect bagDropSound");
        // The five shows give 3, 2, 1 and Go!, then the counter is hidden once walking starts.
        Assert.Equal(new[] { "3", "2", "1", "Go!", "hidden" }, Lines(output, "counter: "));
        Assert.Equal("playing", Play.Last(output, "state"));
        Assert.True(int.Parse(Play.Last(output, "distance")) > 0);
        // Number takes the last " plays=" printed, which here comes from the final inspect.
        Assert.Equal(1, Saved.Number(output, "plays"));
    }

    [Fact]
    public void TapsPushTheBagsWithEffectAndPitch()
    {
        // Tapping right of 960 must give a positive velocity, and tapping left at 300 a negative
        // one. Each side also spawns an effect with its own start color.
        var output = Play.RunIn(Saved.Returning(), "tap 960", "wait 5", "tap 1500", "inspect tapEffect(Clone)", "inspect Controls", "wait 0.1", "inspect bag(Clone)3");
        Assert.Contains("startColor=RGBA(0.25, 0.00, 1.00, 1.00)", output);
        // The precision argument 2 rounds both values to two decimals before comparing them.
        Assert.Equal(1.39f, Saved.Number(output, "pitch"), 2);
        Assert.True(Saved.Number(output, "velocity") > 3);
        output = Play.RunIn(Saved.Returning(), "tap 960", "wait 5", "tap 300", "inspect tapEffect(Clone)", "wait 0.1", "inspect bag(Clone)3");
        Assert.Contains("startColor=RGBA(0.85, 0.10, 0.25, 1.00)", output);
        Assert.True(Saved.Number(output, "velocity") < -3);
    }

    [Theory]
    [InlineData("button JB5", 1)]
    [InlineData("button JB4", -1)]
    [InlineData("axis TV_DPAD_X 1", 1)]
    [InlineData("axis Joy_X 1", 1)]
    [InlineData("tilt 0.5", 1)]
    public void GamepadRemoteAndTiltPush(string input, int direction)
    {
        // A gamepad is connected first so that button and axis inputs are read.
        var output = Play.RunIn(Saved.Returning(), "gamepad Pad", "tap 960", "wait 5", input, "wait 0.2", "inspect bag(Clone)0");
        // Multiplying by direction lets one check cover both signs. For example, -1.5 × -1 = 1.5
        // passes. The whole output is passed as the failure message.
        Assert.True(Saved.Number(output, "velocity") * direction > 1, output);
    }

    [Fact]
    public void AFallenPileLosesTheRunWithSoundOrVibration()
    {
        // With no input after the start, the pile falls within 12 seconds and the run is lost.
        var output = Play.RunIn(Saved.Returning(), "tap 960", "wait 12", "show", "inspect DonkeyAnimated", "inspect gameLostSound");
        Assert.Equal("lost", Play.Last(output, "state"));
        Assert.Contains("bIsWalking: False", output);
        Assert.Equal(1, Saved.Number(output, "plays"));
        output = Play.RunIn(Saved.Returning(), "device vibration on", "tap 960", "wait 4", "tap 1900", "tap 1900", "tap 1900", "wait 3", "show", "inspect DonkeyAnimated", "inspect gameLostSound");
        Assert.Equal("lost", Play.Last(output, "state"));
        Assert.Contains("bHitByBag: 1", output);
        // The exact pattern printed after "vibrated: " must match this string.
        Assert.Equal("0,15,40,18,40,20,200,30,160,40", Play.Last(output, "vibrated"));
        // This run, where the donkey is hit by a bag, reports 0 plays, while the run above reports
        // 1.
        Assert.Equal(0, Saved.Number(output, "plays"));
    }

    [Fact]
    public void ARestartAfterTheFirstSecondOfALossSavesAndReloads()
    {
        var dir = Saved.Returning();
        var commands = new System.Collections.Generic.List<string> { "gamepad Pad", "tap 960" };
        // Each round waits 0.2 s, records the state and presses restart. Consecutive state entries
        // are therefore 0.2 s apart.
        for (int i = 0; i < 60; i++) commands.AddRange(new[] { "wait 0.2", "show", "button JB0" });
        var states = Lines(Play.RunIn(dir, commands.ToArray()), "state: ");
        int lost = System.Array.IndexOf(states, "lost");
        // The press made 0.2 s after the loss does not restart the run.
        Assert.Equal("lost", states[lost + 1]);
        // Six rounds (1.2 s) after the first "lost", a restart has brought the countdown back.
        Assert.Equal("counting", states[lost + 6]);
        // The restart has written the high score to the prefs file in the same folder.
        Assert.Contains("HighScore\t", Saved.Prefs(dir));
    }

    [Fact]
    public void ABetterRunRaisesTheBestWhichTheNextStartShows()
    {
        var dir = Saved.Returning("HighScore\t1");
        // Escape is typed last so the prefs are written before the folder is reused.
        var output = Play.RunIn(dir, "tap 960", "wait 12", "inspect best", "show", "key Escape");
        var best = Play.Last(output, "best");
        Assert.True(int.Parse(best) > 1);
        Assert.Contains("BestPulse", output);
        // A second run in the same folder shows the best saved by the first run.
        Assert.Equal(best, Play.Last(Play.RunIn(dir, "show"), "best"));

        // With a stored best of 80, the menu shows Stars_2 and places RecordSign at x 154.
        output = Play.RunIn(Saved.Returning("HighScore\t80"), "wait 0.1", "inspect Stars_2", "inspect RecordSign");
        Assert.Contains("Stars_2: active", output);
        Assert.Contains("RecordSign: active at (154.0, 19.0, 2.0)", output);
    }

    [Fact]
    public void EscapeSavesAndQuits()
    {
        var dir = Saved.Returning();
        var output = Play.RunIn(dir, "tap 960", "wait 12", "key Escape", "show");
        // Escape ends the process, so the show after it prints nothing.
        Assert.DoesNotContain("state:", output);
        Assert.Contains("HighScore\t", Saved.Prefs(dir));
    }

    [Fact]
    public void PauseStopsTimeAndResumeBringsItBack()
    {
        // Distance is sampled before the pause, after 2 s paused, and 2 s after resuming.
        var output = Play.Run("tap 960", "wait 5.5", "pause", "show", "wait 2", "show", "resume", "wait 2", "show");
        var distances = Lines(output, "distance: ");
        Assert.Equal(distances[0], distances[1]);
        Assert.True(int.Parse(distances[2]) > int.Parse(distances[1]));
    }

    /// <summary>
    /// Returns, in output order, the text after prefix on every line that starts with it, trimmed.
    /// It gives an empty array if no line matches.
    /// </summary>
    static string[] Lines(string output, string prefix) =>
        System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(output.Split('\n'), l => l.StartsWith(prefix)), l => l.Substring(prefix.Length).Trim()));
}
