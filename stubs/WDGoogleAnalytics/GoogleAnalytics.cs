// Stand-in for the WDGoogleAnalytics library: builds each hit as a Measurement Protocol event,
// as the library would send it, and keeps it in Hits instead of sending it.
using System;
using System.Collections.Generic;

namespace WDGoogleAnalytics
{
    public class GoogleAnalytics
    {
        /// <summary>
        /// Every hit built, oldest first: the Measurement Protocol's parameters (ec category,
        /// ea action, el label).
        /// </summary>
        public static readonly List<IDictionary<string, string>> Hits = new List<IDictionary<string, string>>();

        private readonly string clientId;
        private readonly string trackingId;
        private readonly string appName;
        private readonly string appVersion;

        public GoogleAnalytics(string clientId, string trackingId, string appName, string appVersion)
        {
            this.clientId = clientId;
            this.trackingId = trackingId;
            this.appName = appName;
            this.appVersion = appVersion;
        }

        public void SendInfo(string category, string action, string label = null)
        {
            var hit = new Dictionary<string, string>
            {
                { "v", "1" }, { "tid", trackingId }, { "cid", clientId }, { "an", appName }, { "av", appVersion },
                { "t", "event" }, { "ec", category }, { "ea", action }
            };
            if (label != null)
            {
                hit["el"] = label;
            }
            lock (Hits)
            {
                Hits.Add(hit);
            }
        }

        public void AppVersion(string name, Version version)
        {
            SendInfo("App Version", name, version.ToString());
        }

        public void OperatingSystem()
        {
            SendInfo("Operating System", Environment.OSVersion.VersionString);
        }
    }
}
