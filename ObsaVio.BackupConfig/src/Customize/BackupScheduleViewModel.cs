/*
 * Edits a backup plan's schedule in a dialog: the user picks one kind of trigger and sets its
 * details. BackupScheduleViewModel clones the plan and builds hourly, daily, weekly and monthly
 * trigger view models, which all share the clone's Schedule. Selecting one through SelectedTrigger
 * makes it put its trigger object into Schedule.Trigger, so the runtime type of that trigger
 * decides which view model reports itself selected. Each UpdateProperties override calls its base
 * first and then raises notices for its own properties. Weekly and Monthly get a callback from the
 * dialog, so their changes make the dialog re-raise IsValidSelection, which it reads from the
 * selected trigger.
 */
using MVVM.Services;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using MVVM;
using System.Globalization;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    /// <summary>
    /// The dialog host sets the three result actions in the IDialogResult region, and the commands
    /// there invoke them.
    /// </summary>
    public class BackupScheduleViewModel: ObservableObject, IDialogResult
    {
        /// <summary>
        /// Holds the plan returned by the clone call in the constructor; every trigger view model
        /// edits this plan's Schedule, and callers read the edited schedule from here.
        /// </summary>
        public readonly Backup.IBackupPlan Plan;
        private readonly HourlyViewModel Hourly;
        private readonly DailyViewModel Daily;
        private readonly WeeklyViewModel Weekly;
        private readonly MonthlyViewModel Monthly;
        /// <summary>
        /// The selected trigger view model, or null if the schedule's trigger matched none of the
        /// four kinds at construction.
        /// </summary>
        private object _trigger;
        private readonly object[] ViewModels;

        public BackupScheduleViewModel(Backup.IBackupPlan plan)
        {
            Plan = Backup.BackupServices.BackupPlanService.Clone(plan);
            Hourly = new HourlyViewModel(Plan.Schedule);
            Daily = new DailyViewModel(Plan.Schedule);
            Weekly = new WeeklyViewModel(Plan.Schedule, RefreshOKButton);
            Monthly = new MonthlyViewModel(Plan.Schedule, RefreshOKButton);
            // Checks run from Monthly down to Hourly, and the first whose IsSelected is true
            // becomes the selection. Assigning it runs that view model's IsSelected setter, which
            // puts its trigger back into the schedule: a fresh enabled trigger for Hourly, and a
            // copy of the current one for the others.
            if (Monthly.IsSelected)
            {
                SelectedTrigger = Monthly;
            }
            else if (Weekly.IsSelected)
            {
                SelectedTrigger = Weekly;
            }
            else if (Daily.IsSelected)
            {
                SelectedTrigger = Daily;
            }
            else if (Hourly.IsSelected)
            {
                SelectedTrigger = Hourly;
            }
            // ScheduleTypes yields this array, in this order.
            ViewModels = new object[] { Hourly, Weekly, Monthly };
        }

        public object SelectedTrigger
        {
            get { return _trigger; }
            set
            {
                // Assigning the object already selected does nothing, so no notices are raised and
                // no trigger is reinstalled.
                if (_trigger != value)
                {
                    // The old view model gets IsSelected = false before the new one gets true. The
                    // setters shown assign their own trigger to the shared schedule whatever value
                    // they receive, so running the new one last leaves its trigger in
                    // Schedule.Trigger.
                    if (_trigger != null)
                    {
                        (_trigger as TriggerViewModel).IsSelected = false;
                    }
                    _trigger = value;
                    if (_trigger != null)
                    {
                        (_trigger as TriggerViewModel).IsSelected = true;
                    }
                    // UpdateProperties runs after the selection notice, so the new view model's
                    // own notices follow the switch.
                    DispatcherNotifyPropertyChanged(() => SelectedTrigger);
                    if (_trigger != null)
                    {
                        (_trigger as TriggerViewModel).UpdateProperties();
                    }
                }
            }
        }

        public IEnumerable<object> ScheduleTypes
        {
            get { return ViewModels; }
        }

        /// <summary>
        /// Delegates to the selected view model: true for hourly, daily and monthly, and for weekly
        /// only while at least one day is ticked.
        /// </summary>
        public bool IsValidSelection
        {
            get { return (_trigger as TriggerViewModel).IsValidSelection; }
        }

        /// <summary>
        /// Passed to the weekly and monthly view models, which call it when their settings change
        /// so that bindings re-read IsValidSelection.
        /// </summary>
        private void RefreshOKButton()
        {
            DispatcherNotifyPropertyChanged(() => IsValidSelection);
        }

        #region IDialogResult implementation

        /// <summary>
        /// Returns a key of the same form as those passed to LocaleMgr.LookupString in the sign-in
        /// view model, not composed text.
        /// </summary>
        public string Title
        {
            get { return "AUTOMATIC_BACKUP_SCHEDULE_hdr"; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Maps IsEnabled to a cursor name. Because IsEnabled returns true here, the result is
        /// "Arrow".
        /// </summary>
        public string Cursor
        {
            get
            {
                if (!IsEnabled)
                {
                    return "Wait";
                }
                return "Arrow";
            }
        }

        public Action DialogResultTrueAction { get; set; }

        public Action DialogResultFalseAction { get; set; }

        public Action DialogResultNullAction { get; set; }

        protected ICommand _scheduleCommand;
        /// <summary>
        /// Created on first read and cached in the protected field, so every binding gets the same
        /// command instance.
        /// </summary>
        public ICommand ScheduleCommand
        {
            get
            {
                if (_scheduleCommand == null)
                {
                    _scheduleCommand = new RelayCommand((param) => DialogResultTrueAction());
                }
                return _scheduleCommand;
            }
        }

        protected ICommand _dialogResultFalseCommand;
        public ICommand DialogResultFalseCommand
        {
            get
            {
                if (_dialogResultFalseCommand == null)
                {
                    // The can-execute predicate keeps the command disabled while no action has
                    // been assigned.
                    _dialogResultFalseCommand = new RelayCommand((param) => DialogResultFalseAction(),
                        (param) => DialogResultFalseAction != null);
                }
                return _dialogResultFalseCommand;
            }
        }

        protected ICommand _dialogResultNullCommand;
        public ICommand DialogResultNullCommand
        {
            get
            {
                if (_dialogResultNullCommand == null)
                {
                    _dialogResultNullCommand = new RelayCommand((param) => DialogResultNullAction(),
                        (param) => DialogResultNullAction != null);
                }
                return _dialogResultNullCommand;
            }
        }

        #endregion
    }

    /// <summary>
    /// Common contract: the IsSelected setter installs the view model's trigger in the shared
    /// schedule, UpdateProperties raises change notices, and IsValidSelection tells the dialog
    /// whether the current settings can be accepted.
    /// </summary>
    public abstract class TriggerViewModel: ObservableObject
    {
        public abstract bool IsSelected { get; set; }
        public abstract void UpdateProperties();
        public abstract bool IsValidSelection { get; }
    }

    public class HourlyViewModel: TriggerViewModel
    {
        /// <summary>
        /// Shared with the other trigger view models; selection is decided only by which trigger
        /// interface Model.Trigger implements.
        /// </summary>
        protected readonly Backup.ISchedule Model;

        public HourlyViewModel(Backup.ISchedule model)
        {
            Model = model;
        }

        public virtual string Name
        {
            get { return "HOURLY_txt"; }
        }

        public override void UpdateProperties()
        {
            DispatcherNotifyPropertyChanged(() => IsSelected);
        }
        public override bool IsSelected
        {
            get { return Model.Trigger is Backup.IHourlyTrigger; }
            set
            {
                // Each call replaces the trigger with a new enabled hourly trigger. Nothing is
                // kept between selections, unlike the daily, weekly and monthly view models.
                Model.Trigger = new Backup.HourlyTrigger() { Enabled = true };
                UpdateProperties();
            }
        }

        public override bool IsValidSelection
        {
            get { return true; }
        }
    }

    public class DailyViewModel: HourlyViewModel
    {
        /// <summary>
        /// Cached on first selection and reused later, so the chosen time survives switching to
        /// another kind and back.
        /// </summary>
        private Backup.IDailyTrigger _trigger;

        public DailyViewModel(Backup.ISchedule model)
            : base(model)
        {
        }

        public override string Name
        {
            get { return "DAILY_txt"; }
        }

        private Backup.IDailyTrigger Trigger
        {
            // Null whenever the schedule's trigger is not an IDailyTrigger.
            get { return (Model.Trigger as Backup.IDailyTrigger); }
        }

        public string At
        {
            get
            {
                var format = new CultureInfo(WDLocale.LocaleMgr.Instance.CultureName, false).DateTimeFormat;
                var now = DateTime.Now;
                // Today's date only carries the time. The "t" short-time pattern then formats it;
                // for example, Hour 14 and Minute 5 under en-US give "2:05 PM".
                var atTime = new DateTime(now.Year, now.Month, now.Day, Trigger.Hour, Trigger.Minute, 0);
                return atTime.ToString("t", format);
            }
            set
            {
                // Parsing uses the LocaleMgr culture used for display. Bad text throws a
                // FormatException.
                var at = DateTime.Parse(value, new CultureInfo(WDLocale.LocaleMgr.Instance.CultureName, false).DateTimeFormat);
                // Only hour and minute are kept, and the parsed date and seconds are dropped;
                // "2:05 PM" stores Hour 14, Minute 5.
                Trigger.Hour = (byte)at.Hour;
                Trigger.Minute = (byte)at.Minute;
            }
        }

        public override void UpdateProperties()
        {
            base.UpdateProperties();
            // Runs after the base notice for IsSelected, so At is re-read once the selection state
            // is current.
            DispatcherNotifyPropertyChanged(() => this.At);
        }

        public override bool IsSelected
        {
            get { return Model.Trigger is Backup.IDailyTrigger; }
            set
            {
                // On first selection, copies the schedule's daily trigger through the copy
                // constructor if there is one, or makes a new enabled one. Later selections put
                // the same cached object back.
                if (_trigger == null)
                {
                    _trigger = (Trigger == null) ?
                        new Backup.DailyTrigger() { Enabled = true } :
                        new Backup.DailyTrigger(Trigger);
                }
                Model.Trigger = _trigger;
                UpdateProperties();
            }
        }

        public override bool IsValidSelection
        {
            get { return base.IsValidSelection; }
        }
    }

    public class WeeklyViewModel: DailyViewModel
    {
        private Backup.IWeeklyTrigger _trigger;

        public WeeklyViewModel(Backup.ISchedule model, Action RefreshUI)
            : base(model)
        {
            // Each call to RefreshUI is queued on the dispatcher with BeginInvoke, so it runs
            // after the current work rather than inline.
            RefreshOKButtonCommand = new RelayCommand((param) => Dispatcher.BeginInvoke(new Action(() => { RefreshUI(); })));
        }

        public ICommand RefreshOKButtonCommand { get; private set; }

        public override string Name
        {
            get { return "DAILY_txt"; }
        }

        private Backup.IWeeklyTrigger Trigger
        {
            // Null unless the schedule's trigger is an IWeeklyTrigger.
            get { return (Model.Trigger as Backup.IWeeklyTrigger); }
        }

        public bool SundayDOW
        {
            // DayOfWeek holds one flag per day. If it holds Monday and Friday, this getter is
            // false and MondayDOW is true; setting MondayDOW false ANDs with ~Monday and leaves
            // only Friday.
            get { return (0 != ((int)Backup.DaysOfWeek.Sunday & (int)Trigger.DayOfWeek)); }
            set
            {
                if (value) Trigger.DayOfWeek |= Backup.DaysOfWeek.Sunday;
                else Trigger.DayOfWeek &= ~Backup.DaysOfWeek.Sunday;
                // Each day setter ends here, so every tick re-raises all day notices and
                // IsValidSelection and queues the dialog refresh.
                UpdateProperties();
            }
        }

        public bool MondayDOW
        {
            get { return (0 != ((int)Backup.DaysOfWeek.Monday & (int)Trigger.DayOfWeek)); }
            set
            {
                if (value) Trigger.DayOfWeek |= Backup.DaysOfWeek.Monday;
                else Trigger.DayOfWeek &= ~Backup.DaysOfWeek.Monday;
                UpdateProperties();
            }
        }

        public bool TuesdayDOW
        {
            get { return (0 != ((int)Backup.DaysOfWeek.Tuesday & (int)Trigger.DayOfWeek)); }
            set
            {
                if (value) Trigger.DayOfWeek |= Backup.DaysOfWeek.Tuesday;
                else Trigger.DayOfWeek &= ~Backup.DaysOfWeek.Tuesday;
                UpdateProperties();
            }
        }

        public bool WednesdayDOW
        {
            get { return (0 != ((int)Backup.DaysOfWeek.Wednesday & (int)Trigger.DayOfWeek)); }
            set
            {
                if (value) Trigger.DayOfWeek |= Backup.DaysOfWeek.Wednesday;
                else Trigger.DayOfWeek &= ~Backup.DaysOfWeek.Wednesday;
                UpdateProperties();
            }
        }

        public bool ThursdayDOW
        {
            get { return(0 != ((int)Backup.DaysOfWeek.Thursday & (int)Trigger.DayOfWeek)); }
            set
            {
                if (value) Trigger.DayOfWeek |= Backup.DaysOfWeek.Thursday;
                else Trigger.DayOfWeek &= ~Backup.DaysOfWeek.Thursday;
                UpdateProperties();
            }
        }

        public bool FridayDOW
        {
            get { return (0 != ((int)Backup.DaysOfWeek.Friday & (int)Trigger.DayOfWeek)); }
            set
            {
                if (value) Trigger.DayOfWeek |= Backup.DaysOfWeek.Friday;
                else Trigger.DayOfWeek &= ~Backup.DaysOfWeek.Friday;
                UpdateProperties();
            }
        }

        public bool SaturdayDOW
        {
            get { return (0 != ((int)Backup.DaysOfWeek.Saturday & (int)Trigger.DayOfWeek)); }
            set
            {
                if (value) Trigger.DayOfWeek |= Backup.DaysOfWeek.Saturday;
                else Trigger.DayOfWeek &= ~Backup.DaysOfWeek.Saturday;
                UpdateProperties();
            }
        }

        public override void UpdateProperties()
        {
            base.UpdateProperties();
            DispatcherNotifyPropertyChanged(() => SundayDOW);
            DispatcherNotifyPropertyChanged(() => MondayDOW);
            DispatcherNotifyPropertyChanged(() => TuesdayDOW);
            DispatcherNotifyPropertyChanged(() => WednesdayDOW);
            DispatcherNotifyPropertyChanged(() => ThursdayDOW);
            DispatcherNotifyPropertyChanged(() => FridayDOW);
            DispatcherNotifyPropertyChanged(() => SaturdayDOW);
            DispatcherNotifyPropertyChanged(() => IsValidSelection);
            // Executed last, after the notices, so the queued dialog refresh re-raises
            // IsValidSelection for the new set of days.
            RefreshOKButtonCommand.Execute(null);
        }

        public override bool IsSelected
        {
            get { return Model.Trigger is Backup.IWeeklyTrigger; }
            set
            {
                if (_trigger == null)
                {
                    // Same caching as the daily view model, applied to a weekly trigger copy.
                    _trigger = (Trigger == null) ?
                        new Backup.WeeklyTrigger() { Enabled = true } :
                        new Backup.WeeklyTrigger(Trigger);
                }
                Model.Trigger = _trigger;

                UpdateProperties();
            }
        }

        public override bool IsValidSelection
        {
            // True while any day flag is set. With only Friday set it is true; clearing Friday as
            // well makes it false.
            get { return (SundayDOW || MondayDOW || TuesdayDOW || WednesdayDOW || ThursdayDOW || FridayDOW || SaturdayDOW); }
        }
    }

    public class MonthlyViewModel: DailyViewModel
    {
        private Backup.IMonthlyTrigger _trigger;
        /// <summary>
        /// Called directly from UpdateProperties, without the dispatcher queue that the weekly view
        /// model uses.
        /// </summary>
        private readonly Action RefreshUI;

        public MonthlyViewModel(Backup.ISchedule model, Action RefreshUI)
            : base(model)
        {
            this.RefreshUI = RefreshUI;
        }

        public override string Name
        {
            get { return "MONTHLY_txt"; }
        }

        private Backup.IMonthlyTrigger Trigger
        {
            get { return (Model.Trigger as Backup.IMonthlyTrigger); }
        }

        public override void UpdateProperties()
        {
            base.UpdateProperties();
            // Runs after the base notices, so the dialog re-reads IsValidSelection, which the
            // inherited daily check makes true.
            RefreshUI();
        }

        public override bool IsSelected
        {
            get { return Model.Trigger is Backup.IMonthlyTrigger; }
            set
            {
                // As the daily view does: the first selection copies the existing monthly trigger
                // or makes a new one, and keeps it for later selections.
                if (_trigger == null)
                {
                    _trigger = (Trigger == null) ?
                        new Backup.MonthlyTrigger() { Enabled = true } :
                        new Backup.MonthlyTrigger(Trigger);
                }
                Model.Trigger = _trigger;
                UpdateProperties();
            }
        }
    }
}
