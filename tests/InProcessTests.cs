using System.Linq;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>What only a test's own call can do: press the SDK example's menu, approve a purchase, fill two slots.</summary>
public class InProcessTests
{
    [Fact]
    public void PayAsksCanvasPayForTheTypedProductAndGetsTheUnpaidAnswer()
    {
        // A fresh save folder, so nothing saved by another test reaches the pay menu.
        Engine.Start(Play.NewSaveDir(), Scene.BuildPayMenu);
        // The key is the field's label as shown on screen, trailing space included.
        Engine.Typed["Product: "] = "coins";
        Engine.Pressed.Add("Call Pay");
        Engine.Run(0.5f);
        var response = Engine.Find("Pay").GetComponent<MenuBase>().LastResponse;
        // The echoed request fixes the field order and a quantity of 1 for a single press.
        Assert.Contains("{\"product\":\"coins\",\"action\":\"purchaseitem\",\"quantity\":1,\"status\":\"unpaid\"}", response);
        Assert.StartsWith("Error Response: Payment not completed: unpaid", response);
    }

    [Fact]
    public void AnApprovedNoAdsPurchaseDisablesAdsAndHoldsAfterARestart()
    {
        Host.Start(Saved.Returning("Revives\t0"));
        Host.Command("wait 1");
        // Approval comes only from this call. Prefs start at zero revives, so the one revive
        // checked below comes from the purchase.
        Store.Current.Approve(IAPManager.NO_ADS_ID);
        var output = Host.Command("show") + Host.Command("inspect AddRevives") + Host.Command("inspect AdsButton");
        Assert.Contains("log: PURCHASE PROCESSING...", output);
        Assert.Contains("revives: 1", output);
        Assert.Contains("AddRevives: inactive", output);
        Assert.Contains("AdsButton: inactive", output);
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
        // Three reads of 1003 start, and exactly one of them ends as a cache hit.
        Assert.Equal(3, log.Split("Userpic 1003 Reading STARTED").Length - 1);
        Assert.Equal(1, log.Split("Userpic 1003 Reading ENDED *** CACHE HIT").Length - 1);
        // Assert.Same requires slot 2 to hold the cached texture object itself, not a copy with
        // equal pixels.
        Assert.Same(Global.UserpicCache["1003"], slots[2].GetComponent<MeshRenderer>().material.mainTexture);
    }
}
