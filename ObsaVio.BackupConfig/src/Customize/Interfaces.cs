using System;
using System.Collections.Generic;
using System.Windows.Input;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize.Interfaces
{
    /// <summary>
    /// A node of a source's tree, with a three-state check box.
    /// </summary>
    public interface IItemViewModel
    {
        IEnumerable<IItemViewModel> Items { get; }
        bool IsSelected { get; set; }
        bool IsExpanded { get; set; }
        bool? IsChecked { get; set; }
    }

    public interface IFileViewModel
    {
        bool? IsChecked { get; set; }
    }

    /// <summary>
    /// The panel that a node shows beside the tree.
    /// </summary>
    public interface IItemsViewModel
    {
    }

    public interface IFilesViewModel
    {
        IEnumerable<IFileViewModel> Items { get; }
    }

    public interface IFolderViewModel
    {
        IItemsViewModel ItemsViewModel { get; }
    }

    public interface INamespaceItemViewModel
    {
        IItemsViewModel ItemsViewModel { get; }
    }

    public interface IIncludedFoldersViewModel
    {
        IEnumerable<IIncludedFolderViewModel> Items { get; }
    }

    public interface IIncludedFolderViewModel
    {
        string Path { get; }
    }

    public interface INamespaceViewModel
    {
        INamespace Namespace { get; }
        IEnumerable<IItemViewModel> Items { get; }
    }

    public interface ISourceCustomizationViewModel
    {
        INamespaceViewModel NamespaceViewModel { get; set; }
        string Name { get; set; }
        Uri Icon { get; set; }
        bool CanSignOut { get; set; }
        ICommand SignOutCommand { get; }
    }

    /// <summary>
    /// A source that needs a sign-in: ViewModel is the sign-in until signed in, then the tree.
    /// </summary>
    public interface ISignInSourceCustomizationViewModel
    {
        object ViewModel { get; }
    }
}
