// Stand-in for Unity Ads (the ad service): Initialize marks it initialised, a placement is ready once it is, and
// Show prints the placement and reports showResult (Finished, unless a test sets another) to the options' callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized;
        public static ShowResult showResult = ShowResult.Finished;

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement initialised: " + gameId);
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options = null)
        {
            Debug.Log("Advertisement shown: " + placementId);
            options?.resultCallback?.Invoke(showResult);
        }
    }
}
