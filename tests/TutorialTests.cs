/*
 * These tests check the tutorial's hint steps. Each starts from a save with chosen TutorialStepN
 * flags and reads which hint objects are active, the fTimeSpeed value in the _GM inspection, and
 * the flags saved afterwards. Hints have touch, TV and gamepad variants, picked by the "device"
 * and "gamepad" commands.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The tutorial's four hint steps.</summary>
public class TutorialTests
{
    /// <summary>A player who has launched before, with the given steps done.</summary>
    static string Steps(params int[] done)
    {
        // For example, Steps(1, 2) writes "TutorialStep1\tTrue", then "TutorialStep2\tTrue", then
        // "NotAFirstLaunch\t1". Steps() writes only the last line.
        var dir = Play.NewSaveDir();
        File.WriteAllLines(Path.Combine(dir, "PlayerPrefs.txt"), done.Select(i => "TutorialStep" + i + "\tTrue").Append("NotAFirstLaunch\t1"));
        return dir;
    }

    static float TimeSpeed(string output, int nth) =>
        float.Parse(output.Split(" fTimeSpeed=")[nth].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void TheStartHintShowsAfterFiveIdleSecondsOnAFirstLaunch()
    {
        var dir = Play.NewSaveDir();
        var output = Play.RunIn(dir, "wait 4.5", "inspect TutorialReact4", "wait 1", "inspect TutorialReact4", "inspect TouchVersion4", "click TutorialReact4", "wait 0.1", "inspect TutorialReact4");
        // Split(' ')[1] takes the word after the object's name. The start hint is hidden at 4.5 s,
        // shows by 5.5 s, and is hidden once clicked.
        Assert.Equal(new[] { "inactive", "active", "active", "inactive" }, output.Split('\n').Where(l => l.StartsWith("TutorialReact4:") || l.StartsWith("TouchVersion4:")).Select(l => l.Split(' ')[1]));
        Assert.Contains("TutorialStep4\tTrue", Saved.Prefs(dir));
        output = Play.Run("device tv on", "wait 5.5", "inspect TV_Version4", "key Return", "wait 0.1", "inspect TutorialReact4");
        Assert.Contains("TV_Version4: active", output);
        Assert.Contains("TutorialReact4: inactive", output);
        // A key press at 2 s restarts the idle wait, so the hint is still hidden at 6 s.
        Assert.Contains("TutorialReact4: inactive", Play.Run("wait 2", "key LeftArrow", "wait 4", "inspect TutorialReact4"));
    }

    [Fact]
    public void LeanHintsSlowTimeAndTheMatchingInputCompletesThem()
    {
        var dir = Steps();
        var output = Play.RunIn(dir, "tap 960", "wait 6", "inspect _GM", "inspect TutorialFade", "inspect TouchVersion1", "click TutorialReact1", "wait 0.1", "inspect _GM");
        // The test expects time slowed to about a third, checked to 2 decimal places, while the
        // hint shows. Inspection 2 is after the click.
        Assert.Equal(0.333f, TimeSpeed(output, 1), 2);
        Assert.Contains("TutorialFade: active", output);
        Assert.Contains("TouchVersion1: active", output);
        Assert.Equal(1f, TimeSpeed(output, 2));
        Assert.Contains("TutorialStep1\tTrue", Saved.Prefs(dir));

        output = Play.Run("device tv on", "tap 960", "wait 6", "inspect TV_Version1", "key RightArrow", "wait 0.1", "inspect _GM");
        Assert.Contains("TV_Version1: active", output);
        Assert.Equal(1f, TimeSpeed(output, 1));

        dir = Steps(1);
        // The gamepad presses lean the pile until the step 2 hint shows; JB4 then answers it.
        output = Play.RunIn(dir, "gamepad Pad", "wait 0.5", "button JB0", "wait 3.6", "button JB5", "button JB5", "wait 0.6", "inspect Gamepad_Version2", "button JB4", "wait 0.1", "inspect _GM");
        Assert.Contains("Gamepad_Version2: active", output);
        Assert.Equal(1f, TimeSpeed(output, 1));
        Assert.Contains("TutorialStep2\tTrue", Saved.Prefs(dir));
    }

    [Fact]
    public void TheFallHintSlowsTimeMoreAndItsTapRevives()
    {
        var dir = Steps(1);
        var output = Play.RunIn(dir, "tap 960", "wait 7.4", "inspect TutorialReact3", "wait 0.3", "inspect _GM", "click TutorialReact3", "wait 0.1", "show");
        Assert.Contains("TutorialReact3: active", output);
        // The fall hint slows time further than the lean hint, somewhere between 0.16 and 0.35.
        Assert.InRange(TimeSpeed(output, 1), 0.16f, 0.35f);
        Assert.Equal("reviving", Play.Last(output, "state"));
        Assert.Equal("0", Play.Last(output, "revives"));
        Assert.Contains("TutorialStep3\tTrue", Saved.Prefs(dir));

        dir = Steps(1, 2);
        // Three quick restarts followed by a wait must still save step 3 as done.
        Play.RunIn(dir, "click RestartButton", "click RestartButton", "click RestartButton", "wait 4");
        Assert.Contains("TutorialStep3\tTrue", Saved.Prefs(dir));
    }

    [Fact]
    public void DoneStepsStayDoneAndALossStopsARunningStep()
    {
        var dir = Steps(1);
        // Step 1 is already saved as done, so its hint shows in neither run.
        var output = Play.RunIn(dir, "tap 960", "wait 6", "inspect TutorialReact1", "click RestartButton", "wait 6", "inspect TutorialReact1");
        Assert.DoesNotContain("TutorialReact1: active", output);
        output = Play.RunIn(Steps(), "tap 960", "wait 6", "inspect TutorialReact1", "wait 8", "show", "inspect _GM", "inspect Tutorial");
        Assert.Contains("TutorialReact1: active", output);
        Assert.Equal("lost", Play.Last(output, "state"));
        Assert.Equal(1f, TimeSpeed(output, 1));
        // After the loss, the tutorial is inactive and back at step 0, and time runs at full
        // speed.
        Assert.Contains("bActive=False currentStep=0", output);
        output = Play.RunIn(Steps(), "tap 960", "wait 5", "inspect _GM", "send Tutorial PauseTutorial", "wait 1", "inspect _GM");
        Assert.True(TimeSpeed(output, 1) < 1f);
        // Before the pause, time runs slowed by the showing hint; PauseTutorial restores it to 1.
        Assert.Equal(1f, TimeSpeed(output, 2));
    }

    [Fact]
    public void AHintShowingAtARestartLeavesTheNextRunsTapsWorking()
    {
        var output = Play.Run("gamepad Pad", "wait 1", "tap 1500", "wait 3.7", "button JB5", "button JB5", "button JB5", "wait 1.5", "show",
            "wait 2", "inspect TutorialReact3", "wait 1", "tap 900", "wait 4", "tap 1300", "inspect bag(Clone)9");
        Assert.Equal("lost", Play.Last(output, "state"));
        Assert.Contains("TutorialReact3: active", output);
        // After a hint was showing at the restart, the next run's taps must still push bag 9.
        Assert.True(Saved.Number(output, "impulse") > 0);
    }
}
