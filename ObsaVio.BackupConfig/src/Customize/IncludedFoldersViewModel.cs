/*
 * Lists the included folder paths of a library identified by name.
 */
using System.Collections.Generic;
using System.Linq;
using ObsaVio.Backup;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class IncludedFoldersViewModel : 
        IIncludedFoldersViewModel, 
        IItemsViewModel
    {
        public IncludedFoldersViewModel(string name)
        {
            Name = name;
        }

        public string Name
        {
            get; private set;
        }

        #region IIncludedFoldersViewModel
        public IEnumerable<IIncludedFolderViewModel> Items
        {
            get
            {
                // A new BackupLibrary is made on every read and the projection is lazy, so each
                // enumeration re-reads the paths and creates new entry objects.
                var library = new BackupLibrary { Name = Name };

                return library.TryGetIncludedPathsForUI.Select(x => new IncludedFolderViewModel(x));
            }
        }
        #endregion IIncludedFoldersViewModel

    }
}
