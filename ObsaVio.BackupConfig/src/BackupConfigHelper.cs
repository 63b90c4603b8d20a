/*
 * Builds the wizard's localised texts about a plan, looking each string up by key in the WDBackup
 * table and filling in its placeholders.
 */
using System;
using System.Globalization;
using System.Linq;
using ObsaVio.Backup;
using WDLocale;

namespace ObsaVio.BackupConfig
{
    /// <summary>
    /// The wizard's texts about a plan.
    /// </summary>
    public static class BackupConfigHelper
    {
        public static string BackupIncludesText(IBackupPlan plan)
        {
            // The default plan gets a fixed text instead of a list of its profile path.
            if (plan.IsDefaultPlan)
            {
                return LocaleMgr.Instance.LookupString("BACKUP_INCLUDES_DEFAULT_txt", "WDBackup");
            }
            return string.Format(LocaleMgr.Instance.LookupString("BACKUP_INCLUDES_txt", "WDBackup"), string.Join(", ", plan.IncludedPaths));
        }

        /// <summary>
        /// When the trigger backs up, for example "Daily at 14:05".
        /// </summary>
        public static string GetScheduleString(ITrigger trigger)
        {
            var daily = trigger as IDailyTrigger;
            if (daily == null)
            {
                return LocaleMgr.Instance.LookupString("SCHEDULE_HOURLY_txt", "WDBackup");
            }
            // Today's midnight plus the hour and minute, in the locale's short time pattern; Hour
            // 14 and Minute 5 give 14:05 in many cultures.
            var at = DateTime.Today.AddHours(daily.Hour).AddMinutes(daily.Minute).ToString("t", new CultureInfo(LocaleMgr.Instance.CultureName));
            var weekly = trigger as IWeeklyTrigger;
            // Monthly is tested first; any other daily trigger that is not weekly falls to the
            // daily text.
            var key = trigger is IMonthlyTrigger ? "SCHEDULE_MONTHLY_txt" : weekly != null ? "SCHEDULE_WEEKLY_txt" : "SCHEDULE_DAILY_txt";
            return string.Format(LocaleMgr.Instance.LookupString(key, "WDBackup"), at, weekly == null ? null : weekly.DayOfWeek.ToString());
        }
    }
}
