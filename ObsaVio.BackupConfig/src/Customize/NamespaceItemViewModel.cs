/*
 * Tree node that exposes a secondary item list through ItemsViewModel. This constructor leaves it
 * null; derived classes such as LibraryNamespaceItemViewModel assign it through the protected
 * setter.
 */
using System;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class NamespaceItemViewModel :
        ItemViewModel,
        INamespaceItemViewModel
    {
        #region INamespaceItemViewModel
        public IItemsViewModel ItemsViewModel
        {
            get; protected set;
        }
        #endregion INamespaceItemViewModel

        public NamespaceItemViewModel(IItem item, Func<IItem, bool?> isIncludedFunc, Action<IItem> includeAction, Action<IItem> excludeAction, Action refreshAction)
            : base(item, isIncludedFunc, includeAction, excludeAction, refreshAction)
        {
        }
    }
}
