using System.Collections.Generic;
using ObsaVio.Backup;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    /// <summary>
    /// The tree of a namespace: its check boxes read and write the selection rules of the
    /// namespace's source.
    /// </summary>
    public class NamespaceViewModel : INamespaceViewModel
    {
        private IEnumerable<IItemViewModel> _items;

        public NamespaceViewModel(INamespace ns)
        {
            Namespace = ns;
        }

        public INamespace Namespace { get; private set; }

        /// <summary>
        /// The roots, built as ItemViewModel builds a node's children.
        /// </summary>
        public IEnumerable<IItemViewModel> Items
        {
            get { return _items ?? (_items = new ItemViewModel(Namespace, IsIncluded, item => Set(item, true), item => Set(item, false), Refresh).Items); }
        }

        private bool? IsIncluded(IItem item)
        {
            return Namespace.Source.IsIncluded(item.Path, item is IFile ? item.Name : null);
        }

        private void Set(IItem item, bool included)
        {
            Namespace.Source.Set(item is IFile
                ? new BackupFile { Path = item.Path, Name = item.Name, Included = included }
                : (BackupItem)new BackupFolder { Path = item.Path, Included = included });
        }

        private static void Refresh()
        {
            if (FilesViewModel.Refresh != null)
            {
                FilesViewModel.Refresh();
            }
        }
    }
}
