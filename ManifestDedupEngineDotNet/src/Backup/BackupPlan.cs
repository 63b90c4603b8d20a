using System;
using System.Collections.Generic;
using System.Linq;

namespace ObsaVio.Backup
{
    public interface IBackupPlan
    {
        string ID { get; }
        bool IsDefaultPlan { get; }
        bool IsGuestRestorePlan { get; set; }
        IBackupTarget Target { get; }
        IEnumerable<IBackupSource> Sources { get; }
        void AddSource(IBackupSource source);
        IEnumerable<string> IncludedPaths { get; }
        ISchedule Schedule { get; }
        string EncryptHash { get; set; }
        string PasswordHint { get; set; }
    }

    /// <summary>
    /// What to back up (its sources), where to (its target) and when (its schedule). A new plan
    /// backs up the user's profile folder every hour.
    /// </summary>
    [Serializable]
    public class BackupPlan : IBackupPlan
    {
        private readonly List<IBackupSource> sources = new List<IBackupSource>();

        public BackupPlan()
        {
            ID = Guid.NewGuid().ToString();
            Target = new BackupTarget();
            Schedule = new Schedule { Trigger = new HourlyTrigger { Enabled = true } };
            var source = new BackupSource { ID = "My Computer", IsEnabled = true };
            source.Set(new BackupFolder { Path = UserProfile, Included = true });
            AddSource(source);
        }

        private static string UserProfile
        {
            get { return Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)); }
        }

        public string ID { get; private set; }

        /// <summary>
        /// True while the user's profile folder is all that the plan includes.
        /// </summary>
        public bool IsDefaultPlan
        {
            get { return IncludedPaths.SequenceEqual(new[] { UserProfile }); }
        }

        public bool IsGuestRestorePlan { get; set; }

        public IBackupTarget Target { get; private set; }

        public IEnumerable<IBackupSource> Sources
        {
            get { return sources.ToArray(); }
        }

        public void AddSource(IBackupSource source)
        {
            sources.Add(source);
        }

        /// <summary>
        /// The included paths of the enabled sources.
        /// </summary>
        public IEnumerable<string> IncludedPaths
        {
            get { return Sources.Where(x => x.IsEnabled).SelectMany(x => x.IncludedPaths).ToList(); }
        }

        public ISchedule Schedule { get; private set; }

        public string EncryptHash { get; set; }

        public string PasswordHint { get; set; }
    }
}
