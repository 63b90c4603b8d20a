/*
 * Describes when a plan backs up through a ladder of trigger kinds: the hourly trigger carries
 * only Enabled, the daily one adds an hour and a minute, and the weekly and monthly ones both
 * build on the daily one. The classes mirror the interfaces, and each copy constructor reads an
 * interface and chains to its base, so the shared fields are copied in one place.
 */
using System;

namespace ObsaVio.Backup
{
    public interface ISchedule
    {
        ITrigger Trigger { get; set; }
    }

    /// <summary>
    /// When a plan backs up: its trigger.
    /// </summary>
    [Serializable]
    public class Schedule : ISchedule
    {
        public ITrigger Trigger { get; set; }
    }

    public interface ITrigger
    {
        bool Enabled { get; set; }
    }

    public interface IHourlyTrigger : ITrigger
    {
    }

    /// <summary>
    /// Because this extends IHourlyTrigger, every trigger kind tests true as hourly, so code that
    /// tells kinds apart must test the more derived interfaces.
    /// </summary>
    public interface IDailyTrigger : IHourlyTrigger
    {
        byte Hour { get; set; }
        byte Minute { get; set; }
    }

    public interface IWeeklyTrigger : IDailyTrigger
    {
        DaysOfWeek DayOfWeek { get; set; }
    }

    public interface IMonthlyTrigger : IDailyTrigger
    {
    }

    /// <summary>
    /// Each day is one bit, so days combine: Monday | Friday is 2 | 32 = 34.
    /// </summary>
    [Flags]
    public enum DaysOfWeek
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }

    [Serializable]
    public class HourlyTrigger : IHourlyTrigger
    {
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Every day at Hour:Minute.
    /// </summary>
    [Serializable]
    public class DailyTrigger : HourlyTrigger, IDailyTrigger
    {
        public DailyTrigger()
        {
        }

        /// <summary>
        /// Passing a weekly trigger here yields a daily one without its DayOfWeek.
        /// </summary>
        public DailyTrigger(IDailyTrigger trigger)
        {
            Enabled = trigger.Enabled;
            Hour = trigger.Hour;
            Minute = trigger.Minute;
        }

        public byte Hour { get; set; }
        public byte Minute { get; set; }
    }

    /// <summary>
    /// On the days of DayOfWeek at Hour:Minute.
    /// </summary>
    [Serializable]
    public class WeeklyTrigger : DailyTrigger, IWeeklyTrigger
    {
        public WeeklyTrigger()
        {
        }

        public WeeklyTrigger(IWeeklyTrigger trigger)
            : base(trigger)
        {
            DayOfWeek = trigger.DayOfWeek;
        }

        public DaysOfWeek DayOfWeek { get; set; }
    }

    /// <summary>
    /// Once a month at Hour:Minute.
    /// </summary>
    [Serializable]
    public class MonthlyTrigger : DailyTrigger, IMonthlyTrigger
    {
        public MonthlyTrigger()
        {
        }

        public MonthlyTrigger(IMonthlyTrigger trigger)
            : base(trigger)
        {
        }
    }
}
