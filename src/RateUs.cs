/*
 * Shows a rating popup and records the answer in MenuManager's RateUss and RateUsDate prefs.
 * RateMe shows the popup on the first request, or after the user chose later and a full calendar
 * day has passed; a rated or declined answer stops further popups. Each popup button routes to
 * OnRatePopUpClose, which stores the new state, logs it through FacebookManager and re-enables
 * RateEnable.
 */
using System;
using System.Globalization;
using UnityEngine;

public class RateUs : MonoBehaviour {

    public static RateUs instance = null;

    private MNRateUsPopup ratePopUp;

    void Awake()
    {
        instance = this;
    }

    public void RateMe() {
        // State 0 means never answered, so the popup appears on every call until the user picks a
        // button.
        if (MenuManager.instance.RateUss == 0)
        {
            MNRateUsPopup ratePopUp = new MNRateUsPopup(Language.Get("RATETITLE"), string.Format(Language.Get("RATETEXT"), Language.Get(Application.identifier)), Language.Get("YES"), Language.Get("LATER"), Language.Get("NO"));

            ratePopUp.SetAndroidAppUrl(string.Format(Language.Get("RATEURL"), Application.identifier));


            ratePopUp.AddDeclineListener(delegate ()
            {
                OnRatePopUpClose(MNDialogResult.RATE_NO_THANKS);
            });

            ratePopUp.AddRemindListener(delegate ()
            {
                OnRatePopUpClose(MNDialogResult.RATE_REMIND);
            });

            ratePopUp.AddRateUsListener(delegate ()
            {
                OnRatePopUpClose(MNDialogResult.RATED);
            });

            ratePopUp.Show();

            MenuManager.instance.RateEnable = false;
        }
        else if (MenuManager.instance.RateUss == 2)
        {
            // Fills a missing date with today, which makes the difference below 0 days and skips
            // the popup this time.
            if (MenuManager.instance.RateUsDate == string.Empty)
            {
                MenuManager.instance.RateUsDate = DateTime.Now.ToString("d", CultureInfo.InvariantCulture);
            }

            // The invariant "d" format keeps only the date, so the parsed value is that day's
            // midnight. From the next calendar day on, difference.Days is at least 1 and the popup
            // shows again.
            DateTime oldDate = DateTime.Parse(MenuManager.instance.RateUsDate, CultureInfo.InvariantCulture);
            DateTime newDate = DateTime.Now;

            TimeSpan difference = newDate - oldDate;

            int numDays = difference.Days;

            if (numDays > 0)
            {
                MNRateUsPopup ratePopUp = new MNRateUsPopup(Language.Get("RATETITLE"), string.Format(Language.Get("RATETEXT"), Language.Get(Application.identifier)), Language.Get("YES"), Language.Get("LATER"), Language.Get("NO"));

                ratePopUp.SetAndroidAppUrl(string.Format(Language.Get("RATEURL"), Application.identifier));

                ratePopUp.AddDeclineListener(delegate ()
                {
                    OnRatePopUpClose(MNDialogResult.RATE_NO_THANKS);
                });

                ratePopUp.AddRemindListener(delegate ()
                {
                    OnRatePopUpClose(MNDialogResult.RATE_REMIND);
                });

                ratePopUp.AddRateUsListener(delegate ()
                {
                    OnRatePopUpClose(MNDialogResult.RATED);
                });

                ratePopUp.Show();

                MenuManager.instance.RateEnable = false;
            }
        }
    }

    private void OnRatePopUpClose(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.RATED:
                MenuManager.instance.RateUss = 1;
                FacebookManager.instance.AppLogRateUs(MNDialogResult.RATED.ToString());
                break;
            case MNDialogResult.RATE_REMIND:
                MenuManager.instance.RateUss = 2;
                // Starts the one-day wait that RateMe checks.
                MenuManager.instance.RateUsDate = DateTime.Now.ToString("d", CultureInfo.InvariantCulture);
                FacebookManager.instance.AppLogRateUs(MNDialogResult.RATE_REMIND.ToString());
                break;
            case MNDialogResult.RATE_NO_THANKS:
                MenuManager.instance.RateUss = 3;
                FacebookManager.instance.AppLogRateUs(MNDialogResult.RATE_NO_THANKS.ToString());
                break;
            default:
                break;
        }

        // Runs for every result and undoes the false set when the popup was shown.
        MenuManager.instance.RateEnable = true;


    }

}
