/*
 * Supplies the file children of a folder, each built as a FileViewModel with the same inclusion
 * function and actions passed in here, so checking a file goes through the same include and
 * exclude logic as its folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class FilesViewModel :
        IFilesViewModel,
        IItemsViewModel
    {
        private readonly Func<IItem, bool?> IsIncludedFunc;
        private readonly Action<IItem> IncludeAction;
        private readonly Action<IItem> ExcludeAction;
        private readonly Action RefreshAction;
        private readonly IItem Item;

        private List<IFileViewModel> _items;
        public static Action Refresh { get; set; }

        public FilesViewModel(IItem item, Func<IItem, bool?> isIncludedFunc, Action<IItem> includeAction, Action<IItem> excludeAction, Action refreshAction)
        {
            Item = item;
            IsIncludedFunc = isIncludedFunc;
            IncludeAction = includeAction;
            ExcludeAction = excludeAction;
            RefreshAction = refreshAction;
        }

        #region IItemsViewModel
        public virtual IEnumerable<IFileViewModel> Items
        {
            get
            {
                IFolder folder = Item as IFolder;
                // The list is built once on the first read and reused; if the item is not an
                // IFolder nothing is built and Items returns null.
                if (folder != null && _items == null)
                {
                    _items = new List<IFileViewModel>(folder.Files.Select(x => new FileViewModel(x, IsIncludedFunc, IncludeAction, ExcludeAction, RefreshAction)));
                }
                return _items;
            }
        }
        #endregion IItemsViewModel
    }
}
