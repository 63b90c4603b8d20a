using System;
using MVVM;

namespace ObsaVio.BackupRestore.ViewModels
{
    /// <summary>
    /// A file of a snapshot in the restore tree: Path is its folder's path, Name its own. The
    /// restore dialog sets the static callbacks that read and write its restore plan.
    /// </summary>
    public class File : ObservableObject, IRestoreItem
    {
        public static Func<IRestoreItem, bool?> IsIncluded { get; set; }
        public static Action<IRestoreItem, bool?> SetRestorePlan { get; set; }

        public File(string fullPath, int snapshotIndex)
        {
            var split = fullPath.LastIndexOfAny(new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }) + 1;
            Path = fullPath.Substring(0, split);
            Name = fullPath.Substring(split);
            FullPath = fullPath;
            SnapshotIndex = snapshotIndex;
        }

        public string Path { get; private set; }
        public string Name { get; private set; }
        public string FullPath { get; private set; }
        public bool Included { get; set; }
        public bool IsSelected { get; set; }
        public int SnapshotIndex { get; private set; }

        public bool? IsChecked
        {
            get { return IsIncluded == null ? false : IsIncluded(this); }
            set
            {
                if (SetRestorePlan != null)
                    SetRestorePlan(this, value);
                NotifyPropertyChanged(() => IsChecked);
            }
        }

        public int CompareTo(IRestoreItem other)
        {
            return string.Compare(Name, other == null ? null : other.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
