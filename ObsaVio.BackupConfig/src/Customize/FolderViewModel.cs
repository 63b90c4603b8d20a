/*
 * Adds to the base tree node a separate list of the folder's files, built by FilesViewModel from
 * the same item, inclusion function and actions, while child items still come from the base Items.
 */
using System;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class FolderViewModel :
        ItemViewModel,
        IFolderViewModel
    {
        #region IFolderViewModel
        public IItemsViewModel ItemsViewModel
        {
            get; private set;
        }
        #endregion IFolderViewModel

        public FolderViewModel(IItem item, Func<IItem, bool?> isIncludedFunc, Action<IItem> includeAction, Action<IItem> excludeAction, Action refreshAction)
            : base(item, isIncludedFunc, includeAction, excludeAction, refreshAction)
        {
            ItemsViewModel = new FilesViewModel(item, isIncludedFunc, includeAction, excludeAction, refreshAction);
        }
    }
}
