/*
 * Models a node in the source tree whose name, checked state and child nodes come from an item
 * model. Children are created lazily and each receives the same inclusion function and actions, so
 * every node in one tree reads and changes the same inclusion state and triggers the same refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;
using MVVM;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class ItemViewModel : 
        ObservableObject, 
        IItemViewModel
    {
        private readonly Func<IItem, bool?> IsIncludedFunc;
        private readonly Action<IItem> IncludeAction;
        private readonly Action<IItem> ExcludeAction;
        private readonly Action RefreshAction;
        private readonly IItem Item;

        private List<IItemViewModel> _items;

        public string Name
        {
            get { return Item.Name; }
        }

        #region IItemViewModel
        public virtual IEnumerable<IItemViewModel> Items
        {
            get
            {
                // Built once on first read from the item's children and then cached in a separate
                // list, so later changes to Item.Items are not reflected here.
                if (_items == null)
                {
                    _items = new List<IItemViewModel>(Item.Items.Select(x => FactoryCreateItem(x)));
                }
                return _items;
            }
        }

        /// <summary>
        /// ILibrary is tested before IFolder, so an item that is both becomes a library node;
        /// anything else becomes a plain node without an ItemsViewModel.
        /// </summary>
        private IItemViewModel FactoryCreateItem(IItem item)
        {
            if (item is ILibrary)
            {
                return new LibraryNamespaceItemViewModel(item, IsIncludedFunc, IncludeAction, ExcludeAction, RefreshAction);
            }
            else if (item is IFolder)
            {
                return new FolderViewModel(item, IsIncludedFunc, IncludeAction, ExcludeAction, RefreshAction);
            }
            else
            {
                return new ItemViewModel(item, IsIncludedFunc, IncludeAction, ExcludeAction, RefreshAction);
            }
        }

        /// <summary>
        /// IsSelected and IsExpanded are plain auto-properties and raise no change notification.
        /// </summary>
        public bool IsSelected
        {
            get; set;
        }

        public bool IsExpanded
        {
            get; set;
        }

        public virtual bool? IsChecked
        {
            get
            {
                // Null from the function passes through as the indeterminate state; without a
                // function the node reads as unchecked.
                return IsIncludedFunc != null ? IsIncludedFunc.Invoke(Item) : false;
            }
            set
            {
                // Null includes or excludes nothing, but the change notification and refresh still
                // run so bound views re-read the state.
                if (value.HasValue)
                {
                    if (value.Value && IncludeAction != null)
                    {
                        IncludeAction.Invoke(Item);
                    }
                    if (!value.Value && ExcludeAction != null)
                    {
                        ExcludeAction.Invoke(Item);
                    }
                }
                NotifyPropertyChanged(() => IsChecked);
                if (RefreshAction != null)
                {
                    RefreshAction.Invoke();
                }
            }
        }

        #endregion IItemViewModel

        public ItemViewModel(IItem item, Func<IItem, bool?> isIncludedFunc, Action<IItem> includeAction, Action<IItem> excludeAction, Action refreshAction)
        {
            Item = item;
            IsIncludedFunc = isIncludedFunc;
            IncludeAction = includeAction;
            ExcludeAction = excludeAction;
            RefreshAction = refreshAction;
        }
    }
}
