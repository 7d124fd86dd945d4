/*
 * Drives the game through Play.RunIn with scripted host commands (clicks, keys, taps, gamepad
 * buttons, typed text and waits), then checks lines of the printed output and the saved prefs
 * text. Each run starts from a directory given by Saved.Returning, and the sound test runs one
 * directory twice to see that a setting outlasts a restart.
 */
using System.Linq;
using Xunit;

/// <summary>The options menu and its settings, from the start command on typed input.</summary>
public class OptionsTests
{
    /// <summary>
    /// Keeps the "state: " lines in output order, so that a whole sequence of states can be
    /// compared at once.
    /// </summary>
    static string[] States(string output) => output.Split('\n').Where(l => l.StartsWith("state: ")).ToArray();

    [Theory]
    [InlineData("click OptionsButton")]
    [InlineData("key DownArrow")]
    [InlineData("key Menu")]
    [InlineData("button JB1")]
    public void TheMenuOpensStoppingTimeAndClosesAgain(string input)
    {
        // The menu must survive a repeat of the input 0.1 seconds later and stay open through the
        // inspect, and a third input closes it.
        var output = Play.RunIn(Saved.Returning(), "gamepad Pad", "tap 960", "wait 5", input, "wait 0.1", input, "wait 1", "show",
            "inspect OptionsButton", "wait 1", "show", input, "wait 1", "show");
        var distances = output.Split('\n').Where(l => l.StartsWith("distance: ")).ToArray();
        Assert.Equal(new[] { "state: playing; options open", "state: playing; options open", "state: playing" }, States(output));
        // Equal distances while the menu is open, then a change after it closes, show that play
        // stops and resumes.
        Assert.Equal(distances[0], distances[1]);
        Assert.NotEqual(distances[1], distances[2]);
        Assert.Contains("rotation=(0.0, 0.0, -45.0)", output);
    }

    [Fact]
    public void AGamepadPluggedInAtLaunchOpensTheMenu()
    {
        // With a pad plugged in before the first tap, one JB1 press must open the menu.
        Assert.Contains("state: menu; options open", Play.RunIn(Saved.Returning(), "gamepad Pad", "button JB1", "show"));
    }

    [Fact]
    public void ATapWhileTheMenuIsOpenOnlyClosesIt()
    {
        var output = Play.RunIn(Saved.Returning(), "click OptionsButton", "wait 1", "tap 960", "wait 1", "show");
        // The tap after opening the menu must leave the last state at menu rather than starting
        // play.
        Assert.Equal("menu", Play.Last(output, "state"));
    }

    [Fact]
    public void SoundTurnsOffAndStaysOffAfterARestartAndANewStart()
    {
        var dir = Saved.Returning();
        var output = Play.RunIn(dir, "click SoundButton", "tap 960", "wait 1", "inspect SoundButton", "inspect bagDropSound", "key Escape");
        // With sound off the button shows paused=True and a first colour of RGBA(60, 60, 60, 255),
        // and the drop sound plays zero times.
        Assert.Contains("paused=True", output);
        Assert.Contains("colors32=[RGBA(60, 60, 60, 255)", output);
        Assert.Equal(0, Saved.Number(output, "plays"));
        Assert.Contains("Sound\tFalse", Saved.Prefs(dir));
        output = Play.RunIn(dir, "click RestartButton", "wait 0.1", "inspect SoundButton", "click SoundButton", "inspect SoundButton");
        // In the second run, text before the echoed click must show paused=True, and text after it
        // must show paused=False.
        Assert.Contains("paused=True", output.Split("> click SoundButton")[0]);
        Assert.Contains("paused=False", output.Split("> click SoundButton")[1]);
    }

    [Fact]
    public void TiltTurnsOffAndIsLockedWithoutAnAccelerometer()
    {
        var dir = Saved.Returning();
        var output = Play.RunIn(dir, "click AccelerometerButton", "tap 960", "wait 5", "tilt 1", "wait 0.3", "inspect bag(Clone)0");
        Assert.True(Saved.Number(output, "velocity") < 0);
        Assert.Contains("Accelerometer\tFalse", Saved.Prefs(dir));
        output = Play.RunIn(Saved.Returning(), "device accelerometer off", "click AccelerometerButton", "inspect AccelerometerButton", "tap 960", "wait 5", "tilt 1", "wait 0.3", "inspect bag(Clone)0");
        // Without an accelerometer a click gives only DisabledReact and the button shows RGBA(60,
        // 60, 60, 90), and tilt still leaves the velocity below zero.
        Assert.Contains("triggers={DisabledReact: 1}", output);
        Assert.Contains("colors32=[RGBA(60, 60, 60, 90)", output);
        Assert.True(Saved.Number(output, "velocity") < 0);
    }

    [Fact]
    public void GamepadTurnsOffAndIsLockedWithoutAGamepadUntilAScanFindsOne()
    {
        var dir = Saved.Returning();
        var output = Play.RunIn(dir, "click GamepadButton", "inspect GamepadButton", "gamepad Pad", "wait 0.6", "click GamepadButton", "inspect GamepadButton");
        Assert.Contains("triggers={DisabledReact: 1}", output);
        // A click 0.6 seconds after a pad appears must add ButtonPressed to the triggers.
        Assert.Contains("triggers={DisabledReact: 1, ButtonPressed: 1}", output);
        Assert.Contains("Gamepad\tFalse", Saved.Prefs(dir));
    }

    [Fact]
    public void TheHighlightSkipsLockedButtonsAndPressesTheChosenOne()
    {
        var output = Play.RunIn(Saved.Returning(), "click OptionsButton", "wait 1", "key LeftArrow", "key LeftArrow", "inspect ui_control",
            "key RightArrow", "key Return", "inspect AccelerometerButton");
        // Two left presses must put the highlight at (15, -960, 0), and then right and Return must
        // press AccelerometerButton.
        Assert.Contains("ui_control: active at (15.0, -960.0, 0.0)", output);
        Assert.Contains("triggers={ButtonPressed: 1}", output);
    }

    [Fact]
    public void CreditsScrollOnceAndComeBack()
    {
        var output = Play.RunIn(Saved.Returning(), "click CreditsButton", "wait 20", "click CreditsButton", "inspect credits_scroller", "wait 17", "inspect credits_scroller");
        // One inspect must find the scroller at a y starting with -95 and the other at -1040.
        Assert.Contains("credits_scroller: active at (0.0, -95", output);
        Assert.Contains("credits_scroller: active at (0.0, -1040.0, 0.0)", output);
    }

    [Fact]
    public void TheQRCodeShowsHidingThePanelAndHidesAgain()
    {
        var output = Play.RunIn(Saved.Returning(), "click qr_code_button", "inspect QR", "inspect UIPanel", "click QR_code_hide", "inspect QR", "inspect UIPanel",
            "click qr_code_button", "click qr_code_button", "inspect QR");
        // Only the text before " at " is compared, and two quick clicks on qr_code_button must
        // leave QR inactive.
        Assert.Equal(new[] { "QR: active", "UIPanel: inactive", "QR: inactive", "UIPanel: active", "QR: inactive" },
            output.Split('\n').Where(l => l.StartsWith("QR:") || l.StartsWith("UIPanel:")).Select(l => l.Split(" at ")[0]));
    }

    [Fact]
    public void DebugToolsShowTheLogMoveTheScoreClearTheBestAndRestart()
    {
        var dir = Saved.Returning("HighScore\t50");
        var output = Play.RunIn(dir, "click DebugLogButton", "inspect LogText", "send DebugCommands ClearHighscore", "show", "send DebugCommands MakeFirstLaunch",
            "tap 960", "wait 5", "type ScoreField 100", "send DebugCommands SetScore", "wait 0.1", "show", "click RestartButton", "wait 0.1", "show");
        Assert.Contains("enabled=False", output);
        Assert.Contains("gui: (0.0, 0.0)", output);
        Assert.Contains("fps) Battery:100", output);
        // The stored best of 50 must read 0 both in the shown best line and in the prefs, and the
        // typed 100 must lift a later distance above 100.
        Assert.Equal("Best: 0 m", output.Split('\n').First(l => l.StartsWith("best: ")).Substring(6));
        Assert.Contains("HighScore\t0", Saved.Prefs(dir));
        Assert.True(int.Parse(output.Split('\n').Last(l => l.StartsWith("distance: 1")).Substring(10)) > 100);
        Assert.Equal("counting", Play.Last(output, "state"));
        Play.RunIn(dir = Saved.Returning(), "send DebugCommands MakeFirstLaunch");
        // MakeFirstLaunch alone must drop NotAFirstLaunch from a fresh directory's prefs.
        Assert.DoesNotContain("NotAFirstLaunch", Saved.Prefs(dir));
        output = Play.RunIn(Saved.Returning(), "tap 960", "wait 5", "click RestartButtonScript", "wait 0.2", "show", "wait 0.3", "show");
        // After RestartButtonScript the state must show playing at first and counting 0.3 seconds
        // later.
        Assert.Equal(new[] { "state: playing", "state: counting" }, States(output));
    }
}
