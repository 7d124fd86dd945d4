/*
 * Each test drives the game through Play and Saved, then checks where objects stand and what
 * quality settings or device-specific UI appear. Positions are read from "name: active at (x, y,
 * z)" lines by the X helper. Several tests use a fresh save folder, which has no prefs file, to
 * exercise first-launch behaviour. Others seed prefs through Saved.Returning.
 */
using System.Linq;
using Xunit;

/// <summary>The scrolling world, the signs, the device and quality.</summary>
public class WorldTests
{
    /// <summary>
    /// Returns the x text from the last line starting "name: ". For "Mover: active at (54.9, 1.0,
    /// 0.0)" it gives "54.9". Last throws if no line starts with that name.
    /// </summary>
    static string X(string output, string name) => output.Split('\n').Last(l => l.StartsWith(name + ": ")).Split(" at (")[1].Split(',')[0];

    [Fact]
    public void TheWorldScrollsAsTheDonkeyWalks()
    {
        // The small TV_DPAD_X push keeps the pile up during the 40 s walk. The inspects after it
        // record ground, background, camera and line positions.
        var output = Play.RunIn(Saved.Returning(), "inspect cloud(Clone)", "tap 960", "wait 3.5", "axis TV_DPAD_X 0.1", "wait 40",
            "inspect startGround(Clone)", "inspect mediumGround(Clone)", "inspect BG_Pusher1", "inspect cloud(Clone)", "inspect ParallaxShift", "inspect obstacle(Clone)",
            "inspect DonkeyAnimated", "inspect FollowCamScript", "inspect Cart", "inspect DrawLine", "wait 40");
        // A separate run checks that, without input, bag 0 drifts to a negative velocity after 4
        // s.
        Assert.True(Saved.Number(Play.RunIn(Saved.Returning(), "tap 960", "wait 4", "inspect bag(Clone)0"), "velocity") < 0);
        Assert.Contains("no object startGround(Clone)", output);
        Assert.Contains("mediumGround(Clone): active at (420.0, 9.0, 0.0)", output);
        Assert.Contains("BG_Pusher1: active at (420.0, 49.0, 0.0)", output);
        Assert.True(float.Parse(X(output, "cloud(Clone)")) > 150);
        // Parallax x follows 40 + 0.9 × (camera x + 10). A camera at x 100 gives 139. Precision 0
        // compares the values rounded to whole numbers.
        Assert.Equal(40 + 0.9 * (float.Parse(X(output, "FollowCamScript")) + 10), float.Parse(X(output, "ParallaxShift")), 0);
        Assert.Contains("obstacle(Clone): active at (150.", output);
        // The camera stays between 18 and 21 units ahead of the donkey.
        Assert.InRange(float.Parse(X(output, "FollowCamScript")) - float.Parse(X(output, "DonkeyAnimated")), 18, 21);
        // The line runs from the DrawLine x at height 24.5 to the donkey x at height 23.
        Assert.Contains("positions=[(" + X(output, "DrawLine") + ", 24.5, 0.0), (" + X(output, "DonkeyAnimated") + ", 23.0, 0.0)]", output);
        Assert.Contains("DESTROYING obstacle(Clone)", output);
    }

    [Fact]
    public void TheMileSignStandsAtEachMilestoneInTurnAndTheRecordSignAtTheBest()
    {
        // The mile sign is inspected before the start and again after about 37.5 s of walking.
        var output = Play.RunIn(Saved.Returning(), "inspect MileSignMover", "inspect RecordSign", "tap 960", "wait 3.5", "axis TV_DPAD_X 0.1", "wait 34", "inspect MileSignMover");
        Assert.Contains("MileSignMover: active at (16.5, 19.0, 3.0)", output);
        Assert.Contains("RecordSign: active at (-46.0, 19.0, 2.0)", output);
        // By then the mile sign has moved 125 units further on, from x 16.5 to 141.5.
        Assert.Contains("MileSignMover: active at (141.5, 19.0, 3.0)", output);
    }

    [Fact]
    public void QualityStartsAtTwoIsKeptAndDropsOnALowBattery()
    {
        // A new folder has no prefs, so this is a first launch with default quality.
        var dir = Play.NewSaveDir();
        var output = Play.RunIn(dir, "show", "key Escape");
        // The default is LOD 2, and Escape saves it to the prefs.
        Assert.Equal("lod 2, antialiasing 4, sleep timeout -2", Play.Last(output, "quality"));
        Assert.Contains("LOD\t2", Saved.Prefs(dir));
        Assert.Equal("lod 1, antialiasing 2, sleep timeout -2", Play.Last(Play.RunIn(Saved.Returning("LOD\t1"), "show"), "quality"));
        // A battery at 15 lowers quality to LOD 0 and changes the sleep timeout even for a
        // returning player.
        Assert.Equal("lod 0, antialiasing 0, sleep timeout -1", Play.Last(Play.RunIn(Saved.Returning(), "device battery 15", "show"), "quality"));
    }

    [Fact]
    public void AFirstLaunchDropsTheLevelOfDetailWhileTheFrameRateIsUnderFifty()
    {
        var dir = Play.NewSaveDir();
        // At 40 fps the level of detail steps down once per check, 2 to 1 and then 1 to 0. The
        // final value is saved.
        var output = Play.RunIn(dir, "device fps 40", "wait 4", "show", "wait 3", "show", "key Escape");
        Assert.Equal(new[] { "quality: lod 1, antialiasing 2, sleep timeout -2", "quality: lod 0, antialiasing 0, sleep timeout -2" }, output.Split('\n').Where(l => l.StartsWith("quality:")));
        Assert.Contains("LOD\t0", Saved.Prefs(dir));
    }

    [Fact]
    public void AWiderScreenMovesAndScalesTheFittedUi()
    {
        // Compared with the default screen checked at the end of the last test (x 40, scale 1.0),
        // a 2560×1080 screen moves and widens the fitted UI.
        var output = Play.Run("device screen 2560 1080", "inspect resolution_fit", "inspect resolution_scale");
        Assert.Contains("resolution_fit: active at (53.3, -930.0, 0.0)", output);
        Assert.Contains("localScale=(1.3, 1.0, 1.0)", output.Split("resolution_scale:")[1]);
    }

    [Fact]
    public void TheDeviceKindShowsAndTheScreenObjectsFollow()
    {
        // The wait gives the TV check time to print its label.
        var output = Play.Run("device tv on", "wait 0.6", "inspect CheckAndroidTV", "inspect TVIcon");
        Assert.Contains("text=\" AndroidTV detected\"", output);
        Assert.Contains("TVIcon: active", output);
        output = Play.RunIn(Saved.Returning(), "inspect TVIcon", "inspect FX_FadeInOut", "inspect ghostVisual", "inspect Mover", "axis TV_DPAD_X 1", "key RightArrow",
            "wait 1", "show", "inspect TVIcon", "inspect GhostBagDissolve", "inspect Mover", "type ScoreField 200", "send DebugCommands SetScore", "wait 0.1", "inspect DecorR",
            "inspect resolution_fit", "inspect resolution_scale", "wait 1.5", "inspect FX_FadeInOut", "inspect GhostBagDissolve", "click RestartButton", "wait 0.1", "inspect FX_FadeInOut");
        // The TV icon is hidden until remote input is seen, then shown.
        Assert.Equal(new[] { "TVIcon: inactive", "TVIcon: active" }, output.Split('\n').Where(l => l.StartsWith("TVIcon:")).Select(l => l.Split(" at")[0]));
        Assert.Contains("log: TV REMOTE INPUT DETECTED!", output);
        Assert.Contains("color=RGBA(0.00, 0.00, 0.00, 0.98)", output);
        // The fade object is active at first and inactive after 1.5 s and again after a restart.
        Assert.Equal(new[] { "FX_FadeInOut: active", "FX_FadeInOut: inactive", "FX_FadeInOut: inactive" }, output.Split('\n').Where(l => l.StartsWith("FX_FadeInOut:")).Select(l => l.Split(" at")[0]));
        Assert.Contains("_Color=RGBA(0.00, 1.00, 1.00, 1.00)", output);
        Assert.Contains("GhostBagDissolve: active", output);
        Assert.Contains("no object GhostBagDissolve", output);
        // The expected x is 60 − 5/60 × 61 ≈ 54.92. At precision 0 both values round to 55, so the
        // actual x must round to 55.
        Assert.Equal(60 - 5 / 60f * 61, float.Parse(X(output, "Mover")), 0);
        Assert.Contains("DecorR: active at (4.0, -925.0, 0.0)", output);
        Assert.Contains("resolution_fit: active at (40.0, -930.0, 0.0)", output);
        Assert.Contains("localScale=(1.0, 1.0, 1.0)", output.Split("resolution_scale:")[1]);
    }
}
