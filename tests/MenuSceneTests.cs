using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the menu scene as the start does, after a clean slate: no prefs, nobody signed in, online, ads
// not started, the store unpaid. What the scripts and stand-ins print is kept in output.
public class MenuSceneTests
{
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Set by Load; the NMPrefs test never loads a scene, so it stays null there.
    /// </summary>
    private MenuManager menu;

    /// <summary>
    /// xUnit builds a fresh instance for each test, so this runs before every test and undoes
    /// whatever the previous one left in the static state.
    /// </summary>
    public MenuSceneTests()
    {
        PlayerPrefs.DeleteAll();
        Engine.Reset();
        // Online by default, so a click counts instead of raising the no-connection dialog that
        // the offline test expects.
        Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Cleared so the start-up tests can tell whether loading the scene initialised ads.
        Advertisement.isInitialized = false;
        Advertisement.showResult = ShowResult.Finished;
        UnityPurchasing.paymentsSucceed = false;
        IAPManager.instance = null;
        // A fixed culture keeps formatted dates and numbers predictable; the RateUs test switches
        // it on purpose.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        Console.SetOut(output);
        // With empty input every popup reads null, the parse fails and no button's listener runs.
        Answer("");
    }

    /// <summary>
    /// Mirrors the start: build the scene, then one Step so each component's Start runs.
    /// </summary>
    private void Load()
    {
        menu = MenuScene.Load();
        Engine.Step();
    }

    /// <summary>
    /// Each popup Show reads one line, in order: with "2\n1\n" the first dialog chooses its second
    /// button and the next one its first.
    /// </summary>
    private static void Answer(string lines)
    {
        Console.SetIn(new StringReader(lines));
    }

    private static void SignIn()
    {
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(delegate (bool success) { });
    }

    /// <summary>
    /// Splitting on the text gives one more part than there are occurrences: "aXbXc" split on "X"
    /// gives 3 parts, so 2.
    /// </summary>
    private int Count(string text)
    {
        return output.ToString().Split(text).Length - 1;
    }

    /// <summary>
    /// paymentsSucceed stays set for the rest of the test, so a later Buy finds x10 already bought.
    /// </summary>
    private void BuyPaid()
    {
        UnityPurchasing.paymentsSucceed = true;
        menu.Buy();
    }

    [Fact]
    public void Start_LoadsTheSavedCountAsksToClickAndStartsAds()
    {
        PlayerPrefs.SetInt("click", 7);
        Load();

        Assert.Equal(7, MenuManager.ClickNumber);
        Assert.Equal("Click here!", menu.ClickNumberString.text);
        Assert.Equal("Speed x10", menu.SpeedNumberString.text);
        Assert.True(menu.NoAdsString.activeSelf);
        Assert.True(Advertisement.isInitialized);
    }

    [Fact]
    public void Start_WithNoAdsAndX10Bought_HidesTheBannerAndOffersTheVideo()
    {
        PlayerPrefs.SetInt("NOADS", 1);
        PlayerPrefs.SetInt("storeitempurchased_x10speed", 1);
        Load();

        Assert.False(menu.NoAdsString.activeSelf);
        Assert.Equal(-32, menu.SpeedNumberString.bottomAnchor.absolute);
        Assert.Equal("Watch a video: +1000 clicks", menu.SpeedNumberString.text);
        Assert.False(Advertisement.isInitialized);
    }

    /// <summary>
    /// Worked case: 5 saved clicks plus one click at a multiplier of 2 gives 7, both saved and
    /// shown. The MULTILIER key is spelled as the game reads it.
    /// </summary>
    [Fact]
    public void Click_CountsByTheMultiplierSavesAndShowsIt()
    {
        PlayerPrefs.SetInt("click", 5);
        PlayerPrefs.SetInt("MULTILIER", 2);
        Load();

        menu.Click();

        Assert.Equal(7, PlayerPrefs.GetInt("click", 0));
        Assert.Equal("7", menu.ClickNumberString.text);
    }

    [Fact]
    public void ClickAndInvite_Offline_ShowTheConnectionDialogInstead()
    {
        Application.reachability = NetworkReachability.NotReachable;
        Load();
        // One line per dialog: the click's and the invite's connection dialogs each take their
        // first button.
        Answer("1\n1\n");

        menu.Click();
        menu.Invite();

        Assert.Equal(0, MenuManager.ClickNumber);
        Assert.Equal(2, Count("[No connection]"));
        Assert.Equal(2, Count("Try action callback"));
        Assert.Equal(0, Count("app invite"));
    }

    [Fact]
    public void Interstitial_OnlyAfter25SecondsAndNeverOnceNoAdsIsBought()
    {
        Load();

        menu.Click();
        menu.Click();
        Assert.Equal(0, Count("Advertisement shown: video"));

        // Moving the last-ad time 25 seconds back opens the window; the first click shows the ad
        // and resets currentTime to now, so the second click shows none.
        MenuManager.currentTime = DateTime.Now.AddSeconds(-25);
        menu.Click();
        menu.Click();
        Assert.Equal(1, Count("Advertisement shown: video"));

        BuyPaid();
        // Even a 60-second gap shows nothing once no-ads is bought, since VideoAds.Play requires
        // NoAds to be 0.
        MenuManager.currentTime = DateTime.Now.AddSeconds(-60);
        menu.Click();
        Assert.Equal(1, Count("Advertisement shown: video"));
    }

    [Fact]
    public void SignIn_TwoSecondsAfterStart()
    {
        Load();
        Assert.False(Social.localUser.authenticated);

        // The sign-in waits on a real-time WaitForSeconds, so the test sleeps a little past two
        // seconds before the Step that resumes it.
        Thread.Sleep(2100);
        Engine.Step();

        Assert.True(Social.localUser.authenticated);
        Assert.Equal(Environment.UserName, Social.localUser.userName);
    }

    [Fact]
    public void Achievements_ReportedOnceEachWhenSignedIn()
    {
        // Starting at 8 with multiplier 1, three clicks give 9, 10 and 11: the 1-click and
        // 10-click achievements are reported once each and the third click reports nothing new.
        PlayerPrefs.SetInt("click", 8);
        Load();
        SignIn();

        menu.Click();
        menu.Click();
        menu.Click();

        Assert.Equal(1, MenuManager.click_1);
        Assert.Equal(1, MenuManager.click_10);
        Assert.Equal(0, MenuManager.click_50);
        Assert.Equal(2, Count("achievement OK"));
    }

    [Fact]
    public void Achievements_NotReportedWhileNotSignedIn()
    {
        Load();

        // The default platform answers every report with false, so the achievement flag stays
        // unset.
        menu.Click();

        Assert.Equal(0, MenuManager.click_1);
        Assert.Equal(0, Count("achievement OK"));
    }

    [Fact]
    public void AchievementsButton_ShowsWhatWasReported()
    {
        Load();
        SignIn();
        menu.Click();

        menu.Achievements();

        Assert.Contains(GameType.MyAchievements[1] + " 100%", output.ToString());
    }

    [Fact]
    public void RateUs_At50Clicks_LaterAsksAgainADayLater_RateNeverAgain()
    {
        PlayerPrefs.SetInt("click", 49);
        Load();
        SignIn();
        // The first dialog gets "later" (the second button) and the next one "rate" (the first).
        Answer("2\n1\n");

        menu.Click();
        Assert.Equal(2, menu.RateUss);
        // The date is expected in the invariant short format, month/day/year, whatever the current
        // culture.
        Assert.Equal(DateTime.Now.ToString("d", CultureInfo.InvariantCulture), menu.RateUsDate);
        Assert.Contains("Facebook: app event RateUs result=RATE_REMIND", output.ToString());

        // the device's language changes before the next check, the same day
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("th-TH");
        MenuManager.ClickNumber = 99;
        menu.Click();
        Assert.Equal(1, Count("[Rate us]"));

        // Yesterday's date lets RateMe ask again; answering rate sets 1 and opens the store link
        // with the identifier filled in.
        menu.RateUsDate = DateTime.Now.AddDays(-1).ToString("d", CultureInfo.InvariantCulture);
        RateUs.instance.RateMe();
        Assert.Equal(1, menu.RateUss);
        Assert.Contains("Opening https://play.google.com/store/apps/details?id=it.lorvario.boostxp", output.ToString());
        Assert.Contains("Facebook: app event RateUs result=RATED", output.ToString());

        // Still two popups in all: after rating, RateMe shows nothing more.
        RateUs.instance.RateMe();
        Assert.Equal(2, Count("[Rate us]"));
    }

    [Fact]
    public void RateUs_NoIsNeverAskedAgain()
    {
        Load();
        // The third button declines, which the test expects to store 3 and never ask again.
        Answer("3\n");

        RateUs.instance.RateMe();
        RateUs.instance.RateMe();

        Assert.Equal(3, menu.RateUss);
        Assert.Equal(1, Count("[Rate us]"));
        Assert.Contains("Facebook: app event RateUs result=RATE_NO_THANKS", output.ToString());
    }

    [Fact]
    public void Buy_Unpaid_FailsAndChangesNothing()
    {
        Load();

        menu.Buy();

        Assert.Contains("OnPurchaseFailed x10speed PaymentDeclined", output.ToString());
        Assert.Equal(1, MenuManager.Moltiplicatore);
        Assert.True(menu.NoAdsString.activeSelf);
        Assert.Equal("Speed x10", menu.SpeedNumberString.text);
    }

    [Fact]
    public void Buy_Paid_GivesX10RemovesAdsAndSavesThePurchase()
    {
        Load();

        BuyPaid();

        Assert.Equal(10, MenuManager.Moltiplicatore);
        Assert.Equal(1, MenuManager.NoAds);
        Assert.False(menu.NoAdsString.activeSelf);
        Assert.Equal(-32, menu.SpeedNumberString.bottomAnchor.absolute);
        Assert.Equal("Watch a video: +1000 clicks", menu.SpeedNumberString.text);
        Assert.Contains("storeitempurchased_x10speed=1", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt")));
    }

    [Fact]
    public void Buy_StoreNotInitialised_IsABuyError()
    {
        Load();
        // Forcing the flag off after start-up makes the buy fail before reaching the store, even
        // though payments would succeed.
        IAPManager.instance.initialized = false;

        BuyPaid();

        Assert.Contains("BuyProductID FAIL. Not initialized.", output.ToString());
        Assert.Equal(1, MenuManager.Moltiplicatore);
    }

    [Fact]
    public void RewardedVideo_OnceX10IsBought_FinishedAdds1000Clicks()
    {
        Load();
        BuyPaid();
        // Worked case: after x10 one click gives 10, then Buy plays the rewarded video and a
        // Finished result adds 1000, for 1010.
        menu.Click();

        menu.Buy();

        Assert.Contains("Advertisement shown: rewardedVideo", output.ToString());
        Assert.Equal(1010, MenuManager.ClickNumber);
        Assert.Equal("1010", menu.ClickNumberString.text);
    }

    [Fact]
    public void RewardedVideo_SkippedOrFailed_OnlyLogs()
    {
        Load();
        BuyPaid();

        // Each Buy plays the rewarded video; skipped only logs a message and failed logs an error,
        // and neither adds clicks.
        Advertisement.showResult = ShowResult.Skipped;
        menu.Buy();
        Advertisement.showResult = ShowResult.Failed;
        menu.Buy();

        Assert.Equal(0, MenuManager.ClickNumber);
        Assert.Contains("The ad was skipped before reaching the end.", output.ToString());
        Assert.Contains("ERROR: The ad failed to be shown.", output.ToString());
    }

    [Fact]
    public void Store_StartUp_PutsPricesOnTheItemsAndRecordsAFailedStart()
    {
        Load();
        IAPManager store = IAPManager.instance;

        Assert.True(store.initialized);
        Assert.Equal(new[] { "x2speed", "x5speed", "x10speed" }, store.controller.products.all.Select(p => p.definition.id));
        Assert.All(store.AllStoreItem, item => Assert.Equal("", item.localized_price));

        store.OnInitializeFailed(InitializationFailureReason.AppNotKnown);
        Assert.True(store.failed);
        Assert.Equal(InitializationFailureReason.AppNotKnown, store.initializationFailureReason);
    }

    [Fact]
    public void Restore_DeliversWhatWasPaidAgain()
    {
        Load();
        BuyPaid();
        // Multiplier is static and already 10 from the purchase, so it is the restored pref that
        // proves the purchase was delivered again.
        PlayerPrefs.DeleteAll();

        IAPManager.instance.Restore();

        Assert.Equal(10, MenuManager.Moltiplicatore);
        Assert.Equal(1, PlayerPrefs.GetInt("storeitempurchased_x10speed", 0));
    }

    [Fact]
    public void Invite_SendsTheStoreLinkThroughFacebook()
    {
        Load();

        menu.Invite();

        // The link comes from the RATEURL string with the identifier that MenuScene.Load sets.
        Assert.Contains("Facebook: app invite https://play.google.com/store/apps/details?id=it.lorvario.boostxp", output.ToString());
    }

    [Fact]
    public void Exit_SavesThePrefsAndQuits()
    {
        Load();
        menu.Click();

        menu.exit();

        Assert.True(Application.quitting);
        Assert.Contains("click=1", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt")));
    }

    [Fact]
    public void NMPrefs_PingPongBoolsAndFirstTimes()
    {
        // With prefs cleared by the constructor, PingPong first stores and returns true, then
        // flips to false; GetBool afterwards expects true.
        Assert.True(NMPrefs.PingPong("light"));
        Assert.False(NMPrefs.PingPong("light"));
        Assert.True(NMPrefs.GetBool("light", false));

        NMPrefs.SetBool("sound", false);
        Assert.False(NMPrefs.GetBool("sound", true));

        Assert.True(NMPrefs.FirstTime("tutorial"));
        Assert.False(NMPrefs.FirstTime("tutorial"));
        // First with a count of 2 is expected to answer true on the first two calls and false from
        // the third on.
        Assert.True(NMPrefs.First("hint", 2));
        Assert.True(NMPrefs.First("hint", 2));
        Assert.False(NMPrefs.First("hint", 2));
    }
}
