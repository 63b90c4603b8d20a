/*
 * Namespace node for a library item whose item list shows the library's included folder paths,
 * looked up by the item's name, rather than its files.
 */
using System;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class LibraryNamespaceItemViewModel : NamespaceItemViewModel, INamespaceItemViewModel
    {
        public LibraryNamespaceItemViewModel(IItem item, Func<IItem, bool?> isIncludedFunc, Action<IItem> includeAction, Action<IItem> excludeAction, Action refreshAction)
            : base(item, isIncludedFunc, includeAction, excludeAction, refreshAction)
        {
            ItemsViewModel = new IncludedFoldersViewModel(item.Name);
        }
    }
}
