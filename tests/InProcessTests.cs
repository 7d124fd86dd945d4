/*
 * These tests launch a scene or a save directory with Engine.Start or Host.Start, advance it with
 * text commands, and then reach into live objects between commands instead of going only through
 * the command text. They read menu fields, call Store.Current, set slot IDs, toggle a component,
 * and check Engine.Quitting. Assertions mix returned command output with direct object state.
 * AccessToken.CurrentAccessToken is static and lives across tests in the process, so the tests
 * that need a known sign-in history call FB.LogOut before starting.
 */
using System.IO;
using System.Linq;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>What only a test's own call can do: press the SDK example's menu, approve a purchase, fill slots, read the log after a quit.</summary>
public class InProcessTests
{
    [Fact]
    public void PayAsksCanvasPayForTheTypedProductAndGetsTheUnpaidAnswer()
    {
        // The expected JSON is what Canvas.Pay serializes from product "coins", the default action
        // "purchaseitem" and quantity 1, with status "unpaid". The response must start with the
        // error text that Pay sets.
        Engine.Start(Play.NewSaveDir(), Scene.BuildPayMenu);
        Engine.Typed["Product: "] = "coins";
        Engine.Pressed.Add("Call Pay");
        Engine.Run(0.5f);
        var response = Engine.Find("Pay").GetComponent<MenuBase>().LastResponse;
        Assert.Contains("{\"product\":\"coins\",\"action\":\"purchaseitem\",\"quantity\":1,\"status\":\"unpaid\"}", response);
        Assert.StartsWith("Error Response: Payment not completed: unpaid", response);
    }

    [Fact]
    public void AnApprovedNoAdsPurchaseDisablesAdsAndHoldsAfterARestart()
    {
        Host.Start(Saved.Returning("Revives\t0"));
        Host.Command("wait 1");
        // The save starts with Revives at 0, so the later "revives: 1" shows that approving the
        // no-ads product also grants one revive.
        Store.Current.Approve(IAPManager.NO_ADS_ID);
        var output = Host.Command("show") + Host.Command("inspect AddRevives") + Host.Command("inspect AdsButton");
        Assert.Contains("log: PURCHASE PROCESSING...", output);
        Assert.Contains("revives: 1", output);
        Assert.Contains("AddRevives: inactive", output);
        Assert.Contains("AdsButton: inactive", output);
        // The restart must not bring back either button, so the purchase has to outlast the run
        // that made it.
        Host.Command("click RestartButton");
        output = Host.Command("wait 0.1") + Host.Command("inspect AddRevives") + Host.Command("inspect AdsButton");
        Assert.Contains("AddRevives: inactive", output);
        Assert.Contains("AdsButton: inactive", output);
    }

    [Fact]
    public void TwoSlotsWithOneUserDownloadThePictureOnce()
    {
        Host.Start(Saved.Returning());
        Host.Command("signin 1003 Cid");
        Host.Command("click FacebookButton");
        Host.Command("wait 1");
        Host.Command("show");
        var slots = _GM.instance.UserpicManager.fbUserpicInstances;
        slots[1].ID = "1003";
        slots[2].ID = "1003";
        Host.Command("wait 1");
        var log = Host.Command("show");
        // Splitting on a phrase gives one more piece than the phrase has occurrences, so Length -
        // 1 counts them. Three reads of 1003 start, but only one of them ends as a cache hit.
        Assert.Equal(3, log.Split("Userpic 1003 Reading STARTED").Length - 1);
        Assert.Equal(1, log.Split("Userpic 1003 Reading ENDED *** CACHE HIT").Length - 1);
        // Slot 2 must show the very texture object held in the cache, not a copy of it.
        Assert.Same(Global.UserpicCache["1003"], slots[2].GetComponent<MeshRenderer>().material.mainTexture);
    }
    [Fact]
    public void ASlotGivenAnotherIdKeepsEachPictureUnderItsOwnId()
    {
        var dir = Saved.Returning();
        // This 4×4 picture sits on disk under another ID. If it ever replaced the cached entry for
        // 1005, the width check against UPIC_SIZE would fail.
        File.WriteAllBytes(Path.Combine(dir, "2001.png"), new Texture2D(4, 4).EncodeToPNG());
        // CurrentAccessToken is static, so without this call a token left by an earlier test would
        // carry over into this run.
        Facebook.Unity.FB.LogOut();
        Host.Start(dir);
        foreach (var c in new[] { "signin 1006 Fay", "click FacebookButton", "wait 1", "click FBLogoutButton", "wait 1", "signin 1005 Eve", "click FacebookButton", "wait 1" })
            Host.Command(c);
        var slots = _GM.instance.UserpicManager.fbUserpicInstances;
        slots[2].ID = "1005";
        Host.Command("wait 1");
        // The ID is switched and checked in the same frame, with no wait between them, so the
        // check sees 1005's entry before 2001 can load.
        slots[2].ID = "2001";
        Assert.Equal(Global.UPIC_SIZE, Global.UserpicCache["1005"].width);

        slots[1].ID = "1006";
        // Both IDs are set before any frame runs. The test then requires that 1006 is not left
        // queued, that its file from the earlier sign-in remains, and that slot 1 ends up showing
        // 1005's texture.
        slots[1].ID = "1005";
        Host.Command("wait 1");
        Assert.DoesNotContain("1006", Global.PictureReadingQueue);
        Assert.True(File.Exists(Path.Combine(dir, "1006.png")));
        Assert.NotSame(Global.UserpicCache["1005"], Global.UserpicCache["1006"]);
        Assert.Same(Global.UserpicCache["1005"], slots[1].GetComponent<MeshRenderer>().material.mainTexture);
    }

    [Fact]
    public void EscapeAfterABetterSignedInRunQuitsOnceTheScoreIsPushed()
    {
        // The static token is cleared here for the same reason as in the slot test above.
        Facebook.Unity.FB.LogOut();
        Host.Start(Saved.Returning());
        foreach (var c in new[] { "signin 1008 Hal", "click FacebookButton", "wait 1", "tap 960", "wait 14", "tap 960", "wait 1",
            "type ScoreField 200", "send DebugCommands SetScore", "wait 4", "key Escape", "wait 1" })
            Host.Command(c);
        Assert.True(Engine.Quitting);
        // Split(...).Last() keeps only the text after the last "EXITING", so the push log must
        // appear after the quit has begun.
        Assert.Contains("log: FB Push User score done", Host.Command("show").Split("EXITING").Last());
    }

    [Fact]
    public void TheBestScoreFrameWidensFromItsOwnPlaceAfterBeingReEnabled()
    {
        Host.Start(Saved.Returning());
        Host.Command("wait 0.1");
        var frame = Engine.Find("venzel_scale").GetComponent<venzel_scale>();
        var right = Engine.Find("DecorR").transform;
        float start = right.position.x;
        _GM.instance.best.text = "123";
        Host.Command("wait 0.1");
        frame.enabled = false;
        frame.enabled = true;
        _GM.instance.best.text = "1234";
        Host.Command("wait 0.1");
        // The position is measured before either text change, and xUnit compares it to 3 decimal
        // places. The right decor must end exactly three scaleRatio steps from its starting place
        // after the disable/enable.
        Assert.Equal(start + 3 * frame.scaleRatio, right.position.x, 3);
    }
}
