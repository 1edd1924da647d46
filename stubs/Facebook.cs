// Stand-in for the Facebook SDK: Init, the app invite and app events print what would be sent to Facebook.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init()
        {
            Console.WriteLine("Facebook: initialised");
        }

        public static void LogAppEvent(string logEvent, Dictionary<string, object> parameters)
        {
            Console.WriteLine("Facebook: app event " + logEvent + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl)
            {
                Console.WriteLine("Facebook: app invite " + appLinkUrl);
            }
        }
    }
}
