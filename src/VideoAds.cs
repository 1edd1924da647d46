using System;
using UnityEngine.Advertisements;

public static class VideoAds
{
    // Interstitial: shown when no-ads wasn't bought and at least that many seconds passed since the last one
    public static void Play(int seconds)
    {
        if (MenuManager.NoAds == 0 && (DateTime.Now - MenuManager.currentTime).TotalSeconds >= seconds && Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
            MenuManager.currentTime = DateTime.Now;
        }
    }
}
