/*
 * Initialises Facebook on Awake and makes this component the static instance, then sends app
 * invites with the RATEURL string filled in with the app identifier, and logs RateUs answers as
 * app events.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance = null;

    void Awake()
    {
        instance = this;

        FB.Init();
    }

    public void AppInvite()
    {
        FB.Mobile.AppInvite(new Uri(string.Format(Language.Get("RATEURL"), Application.identifier)));
    }

    public void AppLogRateUs(string result)
    {
        FB.LogAppEvent("RateUs", new Dictionary<string, object> { { "result", result } });
    }
}
