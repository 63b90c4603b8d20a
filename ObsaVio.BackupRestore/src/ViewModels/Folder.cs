using System;
using System.Collections.Generic;
using MVVM;

namespace ObsaVio.BackupRestore.ViewModels
{
    /// <summary>
    /// A folder of a snapshot in the restore tree. The restore dialog sets the static callbacks:
    /// they read and write its restore plan and list a folder's children.
    /// </summary>
    public class Folder : ObservableObject, IRestoreItem
    {
        private List<IRestoreItem> subFolders;
        private List<IRestoreItem> files;
        private bool included;
        private bool isSelected;

        public static Func<IRestoreItem, bool?> IsIncluded { get; set; }
        public static Action<Folder> GetSubFolders { get; set; }
        public static Action OnFolderExpanded { get; set; }
        public static Action<IRestoreItem, bool?> SetRestorePlan { get; set; }

        /// <summary>
        /// A folder at path (ending with a separator); its name defaults to the path's last
        /// segment, and included shows it expanded.
        /// </summary>
        public Folder(string path, string name, bool included)
        {
            Path = path;
            Name = name ?? System.IO.Path.GetFileName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar));
            this.included = included;
        }

        public string Path { get; private set; }

        public string Name { get; private set; }

        public string FullPath
        {
            get { return Path; }
        }

        /// <summary>
        /// Whether the folder is expanded. The user's expanding ends the automatic expansion down
        /// to the profile.
        /// </summary>
        public bool Included
        {
            get { return included; }
            set
            {
                included = value;
                if (OnFolderExpanded != null)
                    OnFolderExpanded();
                NotifyPropertyChanged(() => Included);
            }
        }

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

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// A folder holds no snapshot index of its own.
        /// </summary>
        public int SnapshotIndex
        {
            get { return 0; }
        }

        /// <summary>
        /// The child folders, listed by GetSubFolders when first read.
        /// </summary>
        public List<IRestoreItem> SubFolders
        {
            get
            {
                Load();
                return subFolders;
            }
        }

        public List<IRestoreItem> Files
        {
            get
            {
                Load();
                return files;
            }
        }

        private void Load()
        {
            if (subFolders != null)
                return;
            subFolders = new List<IRestoreItem>();
            files = new List<IRestoreItem>();
            if (GetSubFolders != null)
                GetSubFolders(this);
        }

        public int CompareTo(IRestoreItem other)
        {
            return string.Compare(Name, other == null ? null : other.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
