/*
 * Each test plays a scripted run against a save directory from Saved.Returning and reads the
 * "revives:" and "state:" lines, inspections, and the saved PlayerPrefs. The tests cover the three
 * ways to trigger a revive, refusal after a loss, the rewarded ad, and the store's refusal.
 */
using System.Linq;
using Xunit;

/// <summary>Revives, the rewarded ad and the store.</summary>
public class RevivesTests
{
    [Theory]
    [InlineData("click ResetPileButton")]
    [InlineData("key UpArrow")]
    [InlineData("button JB3")]
    public void AReviveLiftsThePileDropsANewOneAndWalksOn(string input)
    {
        var dir = Saved.Returning();
        // UpArrow is pressed while still in the menu, which spends nothing. The run then starts,
        // and after 5 s the tested input revives. Bag 9 is inspected right after the revive and
        // again 3 s later.
        var output = Play.RunIn(dir, "gamepad Pad", "key UpArrow", "show", "tap 960", "wait 5", input, "show", "wait 0.5", "inspect bag(Clone)9", "wait 3", "show", "inspect bag(Clone)9");
        // The three show commands give one line each: before the start (1, menu), right after the
        // input (0, reviving), and 3 s later (0, playing).
        Assert.Equal(new[] { "revives: 1", "revives: 0", "revives: 0" }, output.Split('\n').Where(l => l.StartsWith("revives:")));
        Assert.Equal(new[] { "state: menu", "state: reviving", "state: playing" }, output.Split('\n').Where(l => l.StartsWith("state:")));
        Assert.Contains("gravityScale=-51", output);
        // Only the text after "> wait 3" is searched, so this is where bag 9 is after the walk
        // resumes.
        Assert.Contains(", 57.3, 0.1) tag BagForcePoint", output.Split("> wait 3")[1]);
        Assert.Contains("Revives\t0", Saved.Prefs(dir));
    }

    [Fact]
    public void ReviveIsRefusedAfterALossAndClosesAnOpenMenuFirst()
    {
        // After 12 s the run has been lost, and UpArrow must leave the revive unspent.
        var output = Play.RunIn(Saved.Returning(), "tap 960", "wait 12", "key UpArrow", "show");
        Assert.Equal("lost", Play.Last(output, "state"));
        Assert.Equal("1", Play.Last(output, "revives"));
        output = Play.RunIn(Saved.Returning(), "tap 960", "wait 5", "click OptionsButton", "wait 1", "click ResetPileButton", "show", "wait 1", "show");
        // Both shows report reviving, so the revive goes through even with the options menu open.
        Assert.Equal(new[] { "state: reviving", "state: reviving" }, output.Split('\n').Where(l => l.StartsWith("state:")));
        Assert.Equal("0", Play.Last(output, "revives"));
    }

    [Fact]
    public void AFinishedRewardedAdEarnsARevive()
    {
        var dir = Saved.Returning("Revives\t0");
        var output = Play.RunIn(dir, "tap 960", "wait 1", "inspect AddRevives", "click AddRevives", "wait 1", "show");
        Assert.Contains("MeshRenderer: enabled=True", output);
        Assert.Contains("state: counting; options open", output);
        Assert.Contains("log: Player gains +1 REVIVE", output);
        Assert.Equal("1", Play.Last(output, "revives"));
        Assert.Contains("Revives\t1", Saved.Prefs(dir));
        // With the network off, pressing the ad button only fires its disabled trigger, and no
        // revive is granted.
        output = Play.RunIn(Saved.Returning("Revives\t0"), "net off", "wait 1", "click AddRevives", "wait 1", "show", "inspect AddRevives");
        Assert.Contains("triggers={DisabledButtonPressed: 1}", output);
        Assert.Equal("0", Play.Last(output, "revives"));
        // The options menu is opened and closed before the ad. The test expects it to end fully
        // open and settled, not mid-fade.
        output = Play.RunIn(Saved.Returning("Revives\t0"), "wait 1", "click OptionsButton", "wait 1", "click OptionsButton", "wait 0.1", "click AddRevives", "wait 3",
            "show", "inspect OptionsMenu");
        Assert.Contains("state: menu; options open", output);
        Assert.Contains("visibility=1 lerping=False", output);
    }

    [Fact]
    public void TheStoreAnswersTheNoAdsPurchaseUnpaidAndCannotRestoreOnAndroid()
    {
        // The purchase is declined, so the no-ads button stays active, and restoring is refused on
        // the Android platform.
        var output = Play.Run("wait 1", "click AdsButton", "wait 1", "inspect AdsButton", "send IAPManager RestorePurchases");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'equilibre.ads.removed', PurchaseFailureReason: PaymentDeclined", output);
        Assert.Contains("AdsButton: active", output);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", output);
    }
}
