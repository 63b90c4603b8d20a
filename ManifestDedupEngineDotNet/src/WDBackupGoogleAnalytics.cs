/*
 * Reports backup-app usage figures to Google Analytics, through one shared WDBackupGoogleAnalytics
 * object that is created on first use. The constructor sets up the analytics client with the
 * machine name and this assembly's name and version, then loads the locale table used for device
 * names. Each Send method turns plans, schedules or counters into category, label and value
 * strings. Numeric measures are grouped into size bands by GetLabel before they are sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Linq;
using WDGoogleAnalytics;
using ObsaVio.Backup;

namespace ManifestDedupEngineDotNet
{
	public class WDBackupGoogleAnalytics
	{
		#region Properties
		private static WDBackupGoogleAnalytics instance;

		/// <summary>
		/// Created lazily on first read; later reads return the same object.
		/// </summary>
		public static WDBackupGoogleAnalytics Instance
		{
			get
			{
				if (instance == null) {
					instance = new WDBackupGoogleAnalytics ();
				}
				return instance;
			}
		}

		protected GoogleAnalytics GoogleAnalytics { get; set; }
		protected AssemblyName AssemblyName { get; set; }
		#endregion

		#region Constructors
		public WDBackupGoogleAnalytics ()
		{
			Assembly assembly = Assembly.GetExecutingAssembly ();
			AssemblyName = assembly.GetName ();
			string version = AssemblyName.Version.ToString ();
			GoogleAnalytics = new GoogleAnalytics (Environment.MachineName, "UA-XXXXXXXX-X", AssemblyName.Name, version);
			// Locale loading happens here so that LookupString in SendBackupDestinationEvent can
			// use the table.
			LoadLocale ();
		}
		#endregion

		#region Public
		#region Send Events
		public void SendBackupContentsEvent(IBackupPlan plan, long backupSize) {
			string label = plan.IsDefaultPlan ? "User Home Only" : "Customize";
			// Thresholds ascend and GetLabel picks the first one strictly above the size, so 30 MB
			// gives "< 50MB" and exactly 1 MB gives "< 50MB" too.
			List<ThresholdLabel> thresholdLabels = new List<ThresholdLabel> () {
				new ThresholdLabel(1 * 1024 * 1024, "< 1MB"),
				new ThresholdLabel(50L * 1024 * 1024, "< 50MB"),
				new ThresholdLabel(100L * 1024 * 1024, "< 100MB"),
				new ThresholdLabel(1024L * 1024 * 1024, "< 1GB"),
				new ThresholdLabel(long.MaxValue, "> 1GB")
			};
			string value = GetLabel (backupSize, thresholdLabels);
			GoogleAnalytics.SendInfo ("Backup Contents", label, value);
		}

		/// <summary>
		/// A null schedule, or a trigger that is not monthly, daily or hourly, is reported as
		/// "Backup Now" with no label.
		/// </summary>
		public void SendBackupFrequencyEvent(ISchedule schedule) {
			string action = "Backup Now";
			string label = null;
			if (schedule != null) {
				if (schedule.Trigger is IMonthlyTrigger) {
					action = "Monthly";
				} else if (schedule.Trigger is IDailyTrigger) {
					action = "Daily";
					// For daily schedules the label is the weekday on which the event is sent,
					// read from the current clock.
					label = DateTime.Now.DayOfWeek.ToString();
				} else if (schedule.Trigger is IHourlyTrigger) {
					action = "Hourly";
				}
			}

			GoogleAnalytics.SendInfo ("Backup Frequency", action, label);
		}

		/// <summary>
		/// A target whose path starts with a known cloud name keeps label "Cloud" and the localized
		/// device name. Other targets are split by whether the device name starts with
		/// "GENERIC_DEVICE". Only the non-generic branch replaces the value with the raw
		/// DeviceName.
		/// </summary>
		public void SendBackupDestinationEvent(IBackupPlan plan) {
			string label = "Cloud";
			var cloudName = GetCloudName(plan.Target.Path);
			string value = WDLocale.LocaleMgr.Instance.LookupString (plan.Target.DeviceInfo.Name, null);
			if (cloudName == null) {
				if (plan.Target.DeviceInfo.Name.StartsWith ("GENERIC_DEVICE")) {
					label = "DALMEVIA DAS";
				} else {
                    label = "DALMEVIA NAS";
                    value = plan.Target.DeviceInfo.DeviceName;
                }
            }

			GoogleAnalytics.SendInfo ("Backup Target", label, value);
		}

		public void SendBackupSourceEvent(IBackupPlan plan){
			// Sends one event per included path; the value is the matched cloud name, or null for
			// local paths.
			foreach (var p in plan.IncludedPaths) {
				var sourceName = GetCloudName (p);
				var label = sourceName == null ? "Local Computer" : "Cloud";
				GoogleAnalytics.SendInfo ("Backup Source", label, sourceName);
			}
		}

		public void SendRestoreEvent(string restoreTo) {
			// A null or empty target means restore to the original location.
			string label = string.IsNullOrEmpty(restoreTo) ? "Original Location" : "Specific Location";
			GoogleAnalytics.SendInfo ("Restore", label);
		}

		public void SendAppVersionEvent() {
			GoogleAnalytics.AppVersion ("DALMEVIA Backup", AssemblyName.Version);
		}

		public void SendOperatingSystemEvent() {
			GoogleAnalytics.OperatingSystem ();
		}

		public void SendFilesFailedToBackup(long failedFilesCount) {
			List<ThresholdLabel> thresholdLabels = new List<ThresholdLabel> () {
				new ThresholdLabel(5, "< 5"),
				new ThresholdLabel(10, "< 10"),
				new ThresholdLabel(100, "< 100"),
				new ThresholdLabel(500, "< 500"),
				new ThresholdLabel(long.MaxValue, "> 500")
			};
			string label = GetLabel (failedFilesCount, thresholdLabels);
			GoogleAnalytics.SendInfo ("Files Failed to Back Up", label);
		}

		public void SendFailedBackup(string errorCode){
			GoogleAnalytics.SendInfo ("Failed Back Up", "1");
		}

		public void SendPeakMemoryUtilization(long memoryUsage, long ramSize) {
			List<ThresholdLabel> thresholdLabelsMem = new List<ThresholdLabel> () {
				new ThresholdLabel(50L * 1024 * 1024, "< 50MB"),
				new ThresholdLabel(100L * 1024 * 1024, "< 100MB"),
				new ThresholdLabel(250L * 1024 * 1024, "< 250MB"),
				new ThresholdLabel(500L * 1024 * 1024, "< 500MB"),
				new ThresholdLabel(1024L * 1024 * 1024, "< 1GB"),
				new ThresholdLabel(long.MaxValue, "> 1GB")
			};
			List<ThresholdLabel> thresholdLabelsRAM = new List<ThresholdLabel> () {
				new ThresholdLabel(2L * 1024 * 1024 * 1024, "< 2GB"),
				new ThresholdLabel(4L * 1024 * 1024 * 1024, "< 4GB"),
				new ThresholdLabel(8L * 1024 * 1024 * 1024, "< 8GB"),
				new ThresholdLabel(16L * 1024 * 1024 * 1024, "< 16GB"),
				new ThresholdLabel(long.MaxValue, "> 16GB")
			};
			// Usage and RAM are banded separately, so 300 MB used on an 8 GB machine gives "<
			// 500MB" and "< 16GB", since 8 GB is not below 8 GB.
			string memoryUsageLabel = GetLabel (memoryUsage, thresholdLabelsMem);
			string deviceRAMLabel = GetLabel (ramSize, thresholdLabelsRAM);
			GoogleAnalytics.SendInfo ("Peak Memory Utilization", memoryUsageLabel, deviceRAMLabel);
        }
        
        public void SendAverageCpuUtilization(long cpuUtilization) {
			List<ThresholdLabel> thresholdLabels = new List<ThresholdLabel> () {
				new ThresholdLabel(5, "< 5%"),
				new ThresholdLabel(10, "< 10%"),
				new ThresholdLabel(25, "< 25%"),
				new ThresholdLabel(50, "< 50%"),
				new ThresholdLabel(long.MaxValue, "> 50%")
			};
			// A value of 5 is not below 5, so it is reported as "< 10%".
			string label = GetLabel (cpuUtilization, thresholdLabels);
			GoogleAnalytics.SendInfo ("Average CPU Utilization", label);
		}
		#endregion
		#endregion

		#region Internal
		protected string GetCloudName(string path){
			string[] SupportedCloudServices = new string[] { "DropBox", "Baidu" };
			// Prefix match ignores case under the current culture; null is returned when no
			// service name matches.
			var cloudName = SupportedCloudServices.FirstOrDefault (n => path.StartsWith (n, true, CultureInfo.CurrentCulture));
			return cloudName;
		}

		protected bool IsScheduled(DateTime now, DateTime scheduledTime) {
			var scheduled = DateTime.Today + scheduledTime.TimeOfDay;
			var scheduledUpperBound = scheduled + TimeSpan.FromMinutes (3);
			return now >= scheduled && now <= scheduledUpperBound;
		}

		private void LoadLocale() {
			try {
				WDLocale.LocaleMgr.AppName = "WDBackup";
				var bizName = "WDBackup";
				var localeFile = bizName + ".tmx";
				WDLocale.LocaleMgr.LoadLocale(bizName, "DALMEVIA Backup", localeFile);
			} catch (Exception ex) {
				Console.Error.WriteLine (ex.Message);
			}
		}

		protected string GetLabel(long value, List<ThresholdLabel> thresholdLabels){
			// First throws if no threshold exceeds the value; each list here ends at
			// long.MaxValue, so only that exact value goes unmatched.
			var close = thresholdLabels.First (t => value < t.Threshold);
			return close.Label;
		}

		protected class ThresholdLabel {

			public ThresholdLabel(long threshold, string label){
				this.Threshold = threshold;
				this.Label = label;
			}

			public long Threshold { get; set; }

			public string Label { get; set; }
		}

		#endregion
	}
}
