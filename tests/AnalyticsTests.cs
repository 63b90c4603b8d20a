/*
 * Checks the Google Analytics events that WDBackupGoogleAnalytics.Instance sends. After each send,
 * the test reads the newest hit recorded in GoogleAnalytics.Hits and compares its category, action
 * and label. PlanTo builds plans that carry only the target path and device info that the
 * destination event reads. Hits is one list shared by every test, so reads take its lock, and the
 * source test counts the existing hits first so that it looks only at the ones its own call added.
 */
using System;
using System.Linq;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using WDGoogleAnalytics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// WDBackupGoogleAnalytics's events, as the GoogleAnalytics stand-in keeps them.
    /// </summary>
    public class AnalyticsTests
    {
        /// <summary>
        /// Returns the newest hit's "ec", "ea" and "el" fields, which are the event category,
        /// action and label. A hit sent with no label gives null in the third place, so an expected
        /// array with null there requires that no label was sent.
        /// </summary>
        static string[] LastHit()
        {
            lock (GoogleAnalytics.Hits)
            {
                var hit = GoogleAnalytics.Hits.Last();
                string label;
                return new[] { hit["ec"], hit["ea"], hit.TryGetValue("el", out label) ? label : null };
            }
        }

        static BackupPlan PlanTo(string path, string name, string deviceName)
        {
            var plan = new BackupPlan();
            plan.Target.Path = path;
            plan.Target.DeviceInfo = new DeviceInfo { Name = name, DeviceName = deviceName };
            return plan;
        }

        [Fact]
        public void Destination_CloudAndDasSendTheDisplayText_NasTheDeviceName()
        {
            var analytics = WDBackupGoogleAnalytics.Instance;

            // A cloud target is labelled with the service's display text, DropBox, not its Name
            // key DROPBOX_txt. A drive is labelled the same way, so
            // GENERIC_DEVICE_MYBOOK_ESSENTIAL becomes Essential desktop drive.
            analytics.SendBackupDestinationEvent(PlanTo("DropBox:account/Backups", "DROPBOX_txt", "DropBox"));
            Assert.Equal(new[] { "Backup Target", "Cloud", "DropBox" }, LastHit());

            analytics.SendBackupDestinationEvent(PlanTo("/media/drive/Backups", "GENERIC_DEVICE_MYBOOK_ESSENTIAL", "Drive"));
            Assert.Equal(new[] { "Backup Target", "DALMEVIA DAS", "Essential desktop drive" }, LastHit());

            // Unlike the cloud and drive cases, a NAS is labelled with DeviceInfo.DeviceName
            // rather than a text looked up from Name.
            analytics.SendBackupDestinationEvent(PlanTo("MyCloud:SN1/bob/Backups", "nas-friendly", "NAS Model 2"));
            Assert.Equal(new[] { "Backup Target", "DALMEVIA NAS", "NAS Model 2" }, LastHit());
        }

        [Fact]
        public void Contents_ExactlyFiftyMegabytesFallsIntoTheNextBucket()
        {
            // 50 × 1024 × 1024 = 52,428,800 bytes. Expecting "< 100MB" shows that the lower
            // bucket's bound is exclusive. An untouched new plan reports its contents as "User
            // Home Only".
            WDBackupGoogleAnalytics.Instance.SendBackupContentsEvent(new BackupPlan(), 50L * 1024 * 1024);

            Assert.Equal(new[] { "Backup Contents", "User Home Only", "< 100MB" }, LastHit());
        }

        [Fact]
        public void Frequency_FollowsTheTriggerKind()
        {
            var analytics = WDBackupGoogleAnalytics.Instance;

            analytics.SendBackupFrequencyEvent(new Schedule { Trigger = new MonthlyTrigger() });
            Assert.Equal("Monthly", LastHit()[1]);

            analytics.SendBackupFrequencyEvent(new Schedule { Trigger = new WeeklyTrigger() });
            // A weekly trigger is reported under the action Daily, labelled with today's weekday
            // as DateTime.Now gives it.
            Assert.Equal(new[] { "Backup Frequency", "Daily", DateTime.Now.DayOfWeek.ToString() }, LastHit());

            analytics.SendBackupFrequencyEvent(new Schedule { Trigger = new HourlyTrigger() });
            Assert.Equal("Hourly", LastHit()[1]);

            // A null schedule is reported as a one-off "Backup Now".
            analytics.SendBackupFrequencyEvent(null);
            Assert.Equal("Backup Now", LastHit()[1]);
        }

        [Fact]
        public void Source_OneEventPerIncludedPath_CloudForACloudPath()
        {
            var plan = new BackupPlan();
            var cloud = new BackupSource { ID = "DropBox:account/", IsEnabled = true };
            cloud.Set(new BackupFolder { Path = "DropBox:account/Documents/", Included = true });
            plan.AddSource(cloud);
            // The hit count is taken before the send, so Skip(before) leaves only this call's
            // events in the shared list.
            int before;
            lock (GoogleAnalytics.Hits)
                before = GoogleAnalytics.Hits.Count;

            WDBackupGoogleAnalytics.Instance.SendBackupSourceEvent(plan);

            lock (GoogleAnalytics.Hits)
            {
                var hits = GoogleAnalytics.Hits.Skip(before).Select(x => x["ea"] + "|" + (x.ContainsKey("el") ? x["el"] : null));
                // One event is sent per included path. The new plan's local source gives "Local
                // Computer" with no label, which shows here as an empty string after the bar. The
                // cloud source gives "Cloud" labelled DropBox.
                Assert.Equal(new[] { "Local Computer|", "Cloud|DropBox" }, hits);
            }
        }
    }
}
