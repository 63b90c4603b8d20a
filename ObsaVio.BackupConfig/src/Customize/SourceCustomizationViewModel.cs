namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    using System;
    using ObsaVio.BackupConfig.Models.Customize.Interfaces;
    using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;
    using System.Windows.Input;
    using MVVM;

    /// <summary>
    /// Provides logic for namespace customization.
    /// </summary>
    public class SourceCustomizationViewModel : ISourceCustomizationViewModel
    {
        public SourceCustomizationViewModel(INamespace ns, Action signOut)
        {
            // The namespace is wrapped in a new view model here; the caller's INamespace is not
            // exposed directly.
            NamespaceViewModel = new NamespaceViewModel(ns);
            // The command ignores its parameter and has no can-execute check, so it is always
            // enabled and defers entirely to the supplied sign-out action.
            SignOutCommand = new RelayCommand((param) => signOut());
        }
        
        #region ISourceCustomizationViewModel implementation

        /// <summary>
        /// The namespace view model containing all namespace data.
        /// </summary>
        public INamespaceViewModel NamespaceViewModel { get; set; }


        /// <summary>
        /// The proposed name of the namespace.
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// The proposed icon of the namespace.
        /// </summary>
        public Uri Icon { get; set; }
        
        public bool CanSignOut { get; set; }

        public ICommand SignOutCommand { get; private set; }
        #endregion
    }
}
