/*
 * Runs the main menu of a click counter: each online Click adds the current multiplier to a stored
 * total, updates the label and checks click-count achievements. Counters, purchase flags and
 * achievement flags live in PlayerPrefs behind the static properties below, so they survive
 * restarts and are shared with IAPManager and RateUs. Awake must run before anything uses
 * MenuManager.instance or IAPManager.instance, because it sets the first and creates the second.
 * Buy either starts the x10 purchase through IAPManager, which answers with CompletePurchase, or
 * plays a rewarded video worth 1000 clicks once x10 is owned.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Static so every instance shares one total; Start reloads it from the click pref, and each
    /// change writes it back.
    /// </summary>
    public static int ClickNumber = 0;

    /// <summary>
    /// Set in Awake; RateUs and IAPManager reach the menu through it.
    /// </summary>
    public static MenuManager instance;

    public UILabel ClickNumberString;
    public UILabel SpeedNumberString;

    public GameObject NoAdsString;

    public GameObject SpeedNumberButton;

    /// <summary>
    /// True until the first online Click of this session; that click skips the video ad.
    /// </summary>
    bool FirstStart;

    /// <summary>
    /// Cleared by RateUs while its popup is open and set back when the popup closes.
    /// </summary>
    [HideInInspector]
    public bool RateEnable =true;

#region Prefs
    //PREFS
    const string PREFS_RATEUSDATE = "RATEUSDATE";
    /// <summary>
    /// RateUss holds 0 before any answer, 1 after rating, 2 after choosing later and 3 after
    /// declining.
    /// </summary>
    const string PREFS_RATEUS = "RATEUS";

    const string PREFS_NOADS = "NOADS";
    const string PREFS_MULTILIER = "MULTILIER";

    /// <summary>
    /// One flag per achievement threshold; each holds 1 once its achievement has been reported
    /// successfully.
    /// </summary>
    const string PREFS_1CLICK = "1CLICK";
    const string PREFS_10CLICKS = "10CLICKS";
    const string PREFS_50CLICKS = "50CLICKS";
    const string PREFS_100CLICKS = "100CLICKS";
    const string PREFS_250CLICKS = "250CLICKS";
    const string PREFS_500CLICKS = "500CLICKS";
    const string PREFS_750CLICKS = "750CLICKS";
    const string PREFS_1000CLICKS = "1000CLICKS";
    const string PREFS_1500CLICKS = "1500CLICKS";
    const string PREFS_2000CLICKS = "2000CLICKS";
    const string PREFS_3000CLICKS = "3000CLICKS";
    const string PREFS_5000CLICKS = "5000CLICKS";
    const string PREFS_10000CLICKS = "10000CLICKS";

    [HideInInspector]
    public static DateTime currentTime;

    /// <summary>
    /// Clicks added per Click, defaulting to 1 when nothing is bought; IAPManager.ProcessPurchase
    /// sets it to the bought item's multiplier. The setter does not call PlayerPrefs.Save.
    /// </summary>
    [HideInInspector]
    public static int Moltiplicatore
    {
        set { PlayerPrefs.SetInt(PREFS_MULTILIER, value);  }
        get { return PlayerPrefs.GetInt(PREFS_MULTILIER, 1); }
    }

    /// <summary>
    /// Becomes 1 after any purchase; Start then hides the no-ads label and skips ad setup. The
    /// default is 0.
    /// </summary>
    [HideInInspector]
    public static int NoAds
    {
        set { PlayerPrefs.SetInt(PREFS_NOADS, value); }
        get { return PlayerPrefs.GetInt(PREFS_NOADS, 0); }
    }


    [HideInInspector]
    public int RateUss
    {
        get { return PlayerPrefs.GetInt(PREFS_RATEUS, 0); }
        set { PlayerPrefs.SetInt(PREFS_RATEUS, value); }
    }

    /// <summary>
    /// Invariant short date written by RateUs; empty until the user first chooses later.
    /// </summary>
    [HideInInspector]
    public string RateUsDate
    {
        get { return PlayerPrefs.GetString(PREFS_RATEUSDATE, string.Empty); }
        set { PlayerPrefs.SetString(PREFS_RATEUSDATE, value); }
    }



    /// <summary>
    /// Unlike the settings above, each click_ setter saves at once, so the flag persists even if
    /// the app quits before another save.
    /// </summary>
    [HideInInspector]
    public static int click_1
    {
        get { return PlayerPrefs.GetInt(PREFS_1CLICK, 0); }
        set { PlayerPrefs.SetInt(PREFS_1CLICK, value); PlayerPrefs.Save(); }
    }

    [HideInInspector]
    public static int click_10
    {
        get { return PlayerPrefs.GetInt(PREFS_10CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_10CLICKS, value); PlayerPrefs.Save(); }
    }

    [HideInInspector]
    public static int click_50
    {
        get { return PlayerPrefs.GetInt(PREFS_50CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_50CLICKS, value); PlayerPrefs.Save(); }
    }

    [HideInInspector]
    public static int click_100
    {
        get { return PlayerPrefs.GetInt(PREFS_100CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_100CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_250
    {
        get { return PlayerPrefs.GetInt(PREFS_250CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_250CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_500
    {
        get { return PlayerPrefs.GetInt(PREFS_500CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_500CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_750
    {
        get { return PlayerPrefs.GetInt(PREFS_750CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_750CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_1000
    {
        get { return PlayerPrefs.GetInt(PREFS_1000CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_1000CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_1500
    {
        get { return PlayerPrefs.GetInt(PREFS_1500CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_1500CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_2000
    {
        get { return PlayerPrefs.GetInt(PREFS_2000CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_2000CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_3000
    {
        get { return PlayerPrefs.GetInt(PREFS_3000CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_3000CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_5000
    {
        get { return PlayerPrefs.GetInt(PREFS_5000CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_5000CLICKS, value); PlayerPrefs.Save(); }
    }
    [HideInInspector]
    public static int click_10000
    {
        get { return PlayerPrefs.GetInt(PREFS_10000CLICKS, 0); }
        set { PlayerPrefs.SetInt(PREFS_10000CLICKS, value); PlayerPrefs.Save(); }
    }
    #endregion



    /// <summary>
    /// Creates IAPManager only once; the static instance outlives this object, so a later Awake
    /// reuses it instead of starting Unity IAP again.
    /// </summary>
    private void Awake()
    {
        instance = this;
        if (IAPManager.instance == null) IAPManager.instance = new IAPManager();
    }

    void Start()
    {
        
        FirstStart = true;
        // Restores the saved total, but the label shows the Language.Get prompt until the first
        // Click.
        ClickNumber = PlayerPrefs.GetInt("click", 0);
        ClickNumberString.text = Language.Get("CLICKHERE");

        // With a purchase, the no-ads label is hidden and the speed label's bottom anchor is
        // moved. Otherwise Unity Ads is initialized once, if the platform supports it.
        if (NoAds == 1)
        {
            NoAdsString.SetActive(false);
            SpeedNumberString.GetComponent<UILabel>().bottomAnchor.absolute = -32;
        }
        else if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }
        


        // Reads the same key StoreItem writes for x10speed; once x10 is owned, the button offers a
        // rewarded video instead.
        if (PlayerPrefs.GetInt("storeitempurchased_x10speed", 0) == 1)
        {
            SpeedNumberString.text = Language.Get("watchvideo");
        }
        else
        {
            SpeedNumberString.text = Language.Get("storeitem_x10speed");
        }
       
    }



    public void Achievements()
    {
        
        Social.ShowAchievementsUI();
    }

    public void exit()
    {
        PlayerPrefs.Save();
        Application.Quit();
    }

    public void Click()
    {
        // Clicks count only with network access; offline, the user gets a popup and the total
        // stays unchanged.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            
            if (FirstStart)
            {
                FirstStart = false;
                currentTime = DateTime.Now;

               
            }
            else
            {
                // Every click after the first calls VideoAds.Play with 25; the first click of a
                // session only records currentTime.
                VideoAds.Play(25);
            }

            // Example: with Moltiplicatore 5 and a total of 48, one click gives 53, which passes
            // the 50 threshold in CheckAchievements.
            ClickNumber += Moltiplicatore;
            PlayerPrefs.SetInt("click", ClickNumber);
            ClickNumberString.text = ClickNumber.ToString();

            CheckAchievements(ClickNumber);
        }
        else
        {
            ConnectionMessage();
        }

        

        
    }


    void ConnectionMessage()
    {
        // The popup's single action only logs, so the user retries by clicking again.
        MNPopup myPopup = new MNPopup(Language.Get("ConnectionMessageTitle"), Language.Get("ConnectionMessageText"));

        myPopup.AddAction(Language.Get("ConnectionMessageTry"), delegate ()
        {

            Debug.Log("Try action callback");
        });

        myPopup.Show();

    }

    /// <summary>
    /// Runs only when Social, set up by OnLineManager, has an authenticated user. Each threshold
    /// whose flag is still 0 is reported at 100 percent. The flag is set only in the success
    /// callback, so a failed report is tried again on the next check. Several thresholds can fire
    /// in one call: if every flag from 50 to 1000 is unset and the total jumps from 40 to 1040,
    /// those six are reported and RateMe is called six times.
    /// </summary>
    void CheckAchievements(int click)
    {
        if (Social.localUser.authenticated)
        {
            if (click >= 1 && click_1 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[1], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[1]);
                    }
                });

            }
            if (click >= 10 && click_10 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[2], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[2]);
                    }
                });
            }
            if (click >= 50 && click_50 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[3], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[3]);
                    }
                });
                // From the 50 threshold on, reaching a threshold also offers the rating popup;
                // RateMe decides from RateUss whether it appears.
                RateUs.instance.RateMe();
            }
            if (click >= 100 && click_100 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[4], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[4]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 250 && click_250 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[5], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[5]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 500 && click_500 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[6], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[6]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 750 && click_750 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[7], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[7]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 1000 && click_1000 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[8], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[8]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 2000 && click_2000 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[9], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[9]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 3000 && click_3000 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[10], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[10]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 5000 && click_5000 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[11], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[11]);
                    }
                });
                RateUs.instance.RateMe();
            }
            if (click >= 10000 && click_10000 == 0)
            {
                Social.ReportProgress(GameType.MyAchievements[12], 100.0, delegate (bool success) {
                    if (success)
                    {
                        GooglePlayManager_ActionAchievementUpdated(GameType.MyAchievements[12]);
                    }
                });
                RateUs.instance.RateMe();
            }
        }
    }

    /// <summary>
    /// Success callback for ReportProgress. It maps the achievement id back to its threshold flag
    /// and stores 1, so CheckAchievements skips that threshold from then on. An id that matches no
    /// entry changes nothing.
    /// </summary>
    void GooglePlayManager_ActionAchievementUpdated(string id)
    {
        Debug.Log("achievement OK");
        if (id == GameType.MyAchievements[1])
        {
            click_1 = 1;

            
        }
        if (id == GameType.MyAchievements[2])
        {
            click_10 = 1;

        }
        if (id == GameType.MyAchievements[3])
        {
            click_50 = 1;

        }
        if (id == GameType.MyAchievements[4])
        {
            click_100 = 1;
        }
        if (id == GameType.MyAchievements[5])
        {
            click_250 = 1;
        }
        if (id == GameType.MyAchievements[6])
        {
            click_500 = 1;
        }
        if (id == GameType.MyAchievements[7])
        {
            click_750 = 1;
        }
        if (id == GameType.MyAchievements[8])
        {
            click_1000 = 1;
        }
        if (id == GameType.MyAchievements[9])
        {
            click_2000 = 1;
        }
        if (id == GameType.MyAchievements[10])
        {
            click_3000 = 1;
        }
        if (id == GameType.MyAchievements[11])
        {
            click_5000 = 1;
        }
        if (id == GameType.MyAchievements[12])
        {
            click_10000 = 1;
        }


    }

    /// <summary>
    /// While x10 is not owned, goes straight to the x10 product, and IAPManager answers through
    /// CompletePurchase or BuyError. Once x10 is owned, the same button plays a rewarded video.
    /// </summary>
    public void Buy()
    {
        if (PlayerPrefs.GetInt("storeitempurchased_x10speed", 0) == 0)
        {
            IAPManager.instance.BuyProductID(IAPManager.instance.SpeedX10.logical_id, this);
        }else
        {
            //visione video ricompensa

            Play();
        }
        
    }

    /// <summary>
    /// Refreshes the menu after any purchase. The three checks run in order and the last true one
    /// wins: with x2 and x5 owned but not x10, the label ends as the x10 title.
    /// </summary>
    public void CompletePurchase()
    {
        NoAdsString.SetActive(false);
        SpeedNumberString.GetComponent<UILabel>().bottomAnchor.absolute = -32;

        if (IAPManager.instance.SpeedX2.Purchased)
        {
            SpeedNumberString.text = IAPManager.instance.SpeedX5.title;
        }

        if (IAPManager.instance.SpeedX5.Purchased)
        {
            SpeedNumberString.text = IAPManager.instance.SpeedX10.title;
        }

        if (IAPManager.instance.SpeedX10.Purchased)
        {
            SpeedNumberString.text = Language.Get("watchvideo");
        }


        
    }

    public void BuyError()
    {
    }

    /// <summary>
    /// Shows the rewarded placement only when it is ready; otherwise nothing happens and no
    /// callback runs.
    /// </summary>
    void Play()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResultVideo;

        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", options);
        }

    }



    void HandleShowResultVideo(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:


                
            
            

                // A finished video adds a flat 1000, not scaled by Moltiplicatore, then saves and
                // rechecks achievements as Click does.
                ClickNumber += 1000;
                currentTime = DateTime.Now;
                PlayerPrefs.SetInt("click", ClickNumber);
                ClickNumberString.text = ClickNumber.ToString();

               

                CheckAchievements(ClickNumber);

                
            

               

                break;
            case ShowResult.Skipped:
            
                Debug.Log("The ad was skipped before reaching the end.");
               
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
               
                break;
        }
    }

    /// <summary>
    /// Uses the same network gate as Click before handing off to FacebookManager.
    /// </summary>
    public void Invite()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            FacebookManager.instance.AppInvite();
        }
        else
        {
            ConnectionMessage();
        }
    }
}
