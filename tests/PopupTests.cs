/*
 * Popups are opened through ShopChargeManager and PopupManager and then found by path as "(Clone)"
 * objects under the UIRoot that the constructor creates. Waiting 0.4 s lets a show or hide
 * animation finish, since the last case shows that one takes about 0.3 s. The shop's rows, texts
 * and icons come from the catalogue read from Resources.
 */
using System;
using System.IO;
using System.Linq;
using IapExtension;
using Octopus.Android.CMGC;
using UnityEngine;
using Xunit;

public class PopupTests : EngineTest
{
    private readonly GameObject _uiRoot;

    /// <summary>
    /// The constructor runs after EngineTest has reset the engine, so each test gets a new UIRoot
    /// to hold its popups.
    /// </summary>
    public PopupTests() => _uiRoot = NewUIRoot();

    private static GameObject Find(string path) => GameObject.Find(path);

    private static UILabel Label(string path) => Find(path).GetComponent<UILabel>();

    private static ShopChargeManager OpenShop()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        shop.ShowShopChargePopup();
        Engine.Wait(0.4);
        return shop;
    }

    [Fact]
    public void ShopShowsOneCellAProductAndClearsThemOnHide()
    {
        ShopChargeManager shop = OpenShop();
        GameObject popup = Find("IAP-ShopChargePopup(Clone)");
        Assert.Same(_uiRoot.transform, popup.transform.parent);
        // "Cell" is the template row and stays in the table. Each of the eight products gets a
        // copy named 0 to 7.
        Assert.Equal(new[] { "Cell", "0", "1", "2", "3", "4", "5", "6", "7" }, Children(Find("IAP-ShopChargePopup(Clone)/Table").transform));
        Assert.Equal("10个宝石", Label("IAP-ShopChargePopup(Clone)/Table/0/Name").text);
        Assert.Equal("￥2.00", Label("IAP-ShopChargePopup(Clone)/Table/0/Cost").text);
        Assert.Equal("gem1", Find("IAP-ShopChargePopup(Clone)/Table/0/Icon").GetComponent<UITexture>().mainTexture.name);
        // Row 6 holds theme1, whose TimeLeft child exists only while the theme is unexpired.
        // Prolonging the theme adds it with 30 days, and a past date removes it again while the
        // popup is open.
        Assert.Null(Find("IAP-ShopChargePopup(Clone)/Table/6/TimeLeft"));

        shop.ProlongThemeExpireDate("theme1");
        Assert.Equal("剩余30天", Label("IAP-ShopChargePopup(Clone)/Table/6/TimeLeft").text);
        shop.SetThemeExpireDate("theme1", DateTime.Now.AddDays(-1));
        Assert.Null(Find("IAP-ShopChargePopup(Clone)/Table/6/TimeLeft"));

        shop.HideShopChargePopup();
        Engine.Wait(0.4);
        Assert.False(popup.activeSelf);
        // Hiding the popup removes every product row and keeps only the template.
        Assert.Equal(new[] { "Cell" }, Children(popup.GetComponent<ShopChargePopup>().table.transform));
    }

    private static string[] Children(Transform transform) => Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).name).ToArray();

    [Fact]
    public void CellBuysThroughTheBillingSdkAndOnlyAPaidAnswerRedeems()
    {
        ShopChargeManager shop = OpenShop();
        Find("IAP-ShopChargePopup(Clone)/Table/0").SendMessage("OnClick");
        // Without Pays, the billing answer has result 2 and the gems stay at the starting 50. With
        // Pays on, the first product adds 10, taking 50 to 60.
        Assert.Contains("OnBillingResult: 001|2", Log);
        Assert.Equal(50, shop.GetGem());

        CmBillingAndroid.Instance.Pays = true;
        Find("IAP-ShopChargePopup(Clone)/Table/0").SendMessage("OnClick");
        Assert.Equal(60, shop.GetGem());
        Find("IAP-ShopChargePopup(Clone)/Table/6").SendMessage("OnClick");
        Assert.Equal("theme1", shop.GetThemeName());
        Assert.Equal("剩余30天", Label("IAP-ShopChargePopup(Clone)/Table/6/TimeLeft").text);

        // A result-3 answer that arrives on its own grants nothing.
        CMGCAndroid.Instance.gameObject.SendMessage("OnBillingResult", "001|3");
        Assert.Equal(60, shop.GetGem());
        // A product name that is not in the catalogue throws ArgumentException.
        Assert.Throws<ArgumentException>(() => shop.BuyProduct(new ShopChargeData { ProductName = "1个宝石" }));
    }

    [Fact]
    public void MessagePopupOpensWithItsTextAndCloses()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        shop.ShowMessagePopup();
        GameObject popup = Find("IAP-MessagePopup(Clone)");
        UILabel label = Label("IAP-MessagePopup(Clone)/Message");
        Assert.StartsWith("宝石不足请充值", label.text);

        popup.GetComponent<MessagePopup>().Configure("hello", 30, new Color(1f, 0f, 0f, 1f));
        Assert.Equal(("hello", 30, new Color(1f, 0f, 0f, 1f)), (label.text, label.fontSize, label.color));

        Find("IAP-MessagePopup(Clone)/Close").SendMessage("OnClick");
        Engine.Wait(0.4);
        Assert.False(popup.activeSelf);
        shop.ShowMessagePopup();
        Assert.True(popup.activeSelf);
        shop.HideMessagePopup();
        Engine.Wait(0.4);
        Assert.False(popup.activeSelf);
    }

    [Fact]
    public void EscapeAndTheExitButtonReachTheExitScreenAndTheExitPopupQuitsOrHides()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        // The script presses Escape and then waits 0.1 s. Input reports a key as up only two
        // frames after the press, and the wait runs enough frames for that.
        Engine.Run(new StringReader("key Escape\nwait 0.1\n"));
        Assert.Contains("the exit screen opens", Log);
        new GameObject("ExitButton").AddComponent<ExitButton>().OnExitClick();
        // Splitting on the phrase and subtracting one counts how often it occurs.
        Assert.Equal(2, Log.Split("the exit screen opens").Length - 1);

        shop.ShowExitPopup();
        GameObject popup = Find("IAP-ExitPopup(Clone)");
        Find("IAP-ExitPopup(Clone)/No").SendMessage("OnClick");
        Engine.Wait(0.4);
        Assert.False(popup.activeSelf);
        shop.ShowExitPopup();
        shop.HideExitPopup();
        Engine.Wait(0.4);
        Assert.False(popup.activeSelf);
        // The No button and HideExitPopup only hide the popup. Only Yes requests a quit.
        Assert.False(Engine.QuitRequested);

        shop.ShowExitPopup();
        Find("IAP-ExitPopup(Clone)/Yes").SendMessage("OnClick");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PopupsGrowShrinkRaiseTheirEventsAndAreSharedOnlyWhenAsked()
    {
        // With false, each call gives a new popup (checked at 698). With true, the same shared one
        // is returned (checked at 700).
        MessagePopup popup = PopupManager.Instance.GetPopup<MessagePopup>(false);
        int shown = 0, hidden = 0;
        popup.OnPopupFinishedShowingEvent += sender => ++shown;
        popup.OnPopupFinishedShowingEvent += sender => throw new InvalidOperationException("listener");
        popup.OnPopupFinishedHidingEvent += sender => ++hidden;
        // The popup grows from a scale of 0.1 to 0.9. The finished-showing event fires between
        // 0.28 and 0.32 s, and the second listener's exception is logged rather than thrown out of
        // Wait.
        Assert.Equal(new Vector3(0.1f, 0.1f, 1f), popup.transform.localScale);
        Engine.Wait(0.28);
        Assert.Equal(0, shown);
        Engine.Wait(0.04);
        Assert.Equal((new Vector3(0.9f, 0.9f, 0.9f), 1), (popup.transform.localScale, shown));
        Assert.Contains("InvalidOperationException: listener", Log);

        popup.Hide();
        Engine.Wait(0.32);
        // Once hidden, the popup is inactive and its scale is back at one, ready for the next
        // show.
        Assert.Equal((false, Vector3.one, 1), (popup.gameObject.activeSelf, popup.transform.localScale, hidden));

        Assert.NotSame(popup, PopupManager.Instance.GetPopup<MessagePopup>(false));
        ExitPopup shared = PopupManager.Instance.GetPopup<ExitPopup>(true);
        Assert.Same(shared, PopupManager.Instance.GetPopup<ExitPopup>(true));

        ShopChargeManager.Instance.ShowShopChargePopup();
        GameObject shop = Find("IAP-ShopChargePopup(Clone)");
        // AutoHideButton on the shop's Close button hides the popup that contains it.
        Find("IAP-ShopChargePopup(Clone)/Close").GetComponent<AutoHideButton>().OnButtonClick();
        Engine.Wait(0.4);
        Assert.False(shop.activeSelf);
    }
}
