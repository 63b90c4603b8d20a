/*
 * Holds the root folders of the restore tree and the preview command; RestoreViewModel fills
 * rootFolders directly under its selection lock.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace ObsaVio.BackupRestore.ViewModels
{
    public class SelectionViewModel
    {
        public SelectionViewModel()
        {
            rootFolders = new List<IRestoreItem>();
        }

        public IEnumerable<IRestoreItem> RootFolders { get { return rootFolders; } }
        public ICommand PreviewCommand { get; internal set; }

        internal List<IRestoreItem> rootFolders;
    }
}
