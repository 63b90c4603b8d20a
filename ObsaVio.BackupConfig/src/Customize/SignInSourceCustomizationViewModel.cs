namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    using System;
    using System.Linq.Expressions;
    using MVVM;
    using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;
    using DevicePlugin;

    /// <summary>
    /// ViewModel for namespaces supporting a user signin.
    /// </summary>
    public class SignInSourceCustomizationViewModel : ObservableObject, ISignInSourceCustomizationViewModel
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="SignInSourceCustomizationViewModel"/> class.
        /// </summary>
        /// <param name="identifier">The unique identifier of the source plugin.</param>
        /// <param name="signIn">The associated signin view model.</param>
        public SignInSourceCustomizationViewModel(string identifier, ISignInViewModel signIn)
        {
            this.Identifier = identifier;
            this.SignInViewModel = signIn;
            // The sign-in view model is pointed at the shared credentials location before its
            // session starts, so the order of these two calls matters.
            this.SignInViewModel.CredentialsPath = PluginManager.CredentialsService.CredentialsPath;
            this.SignInViewModel.InitSession(PluginManager.CredentialsService.TransportPluginsPath, false);
            // Both callbacks only re-raise ViewModel; the getter then re-reads the stored token to
            // pick which view to show.
            this.SignInViewModel.OkayAction = Okay;
            this.SignInViewModel.CancelAction = Cancel;
        }


        /// <summary>
        /// Gets or sets the identifier of the source.
        /// </summary>
        public string Identifier { get; set; }


        /// <summary>
        /// Gets or sets the associated signin view model.
        /// </summary>
        public ISignInViewModel SignInViewModel { get; set; }


        /// <summary>
        /// Gets or sets the inner namespace view model.
        /// </summary>
        public ISourceCustomizationViewModel CustomizationViewModel { get; set; }


        /// <summary>
        /// Gets or sets the proposed name of the namespace.
        /// </summary>
        public string Name
        {
            // Name and Icon forward to CustomizationViewModel, so that property must be set before
            // either is read or written, or a null reference is thrown.
            get { return CustomizationViewModel.Name; }
            set { CustomizationViewModel.Name = value; }
        }


        /// <summary>
        /// Gets or sets the proposed icon of the namespace
        /// </summary>
        public Uri Icon
        {
            get { return CustomizationViewModel.Icon; }
            set { CustomizationViewModel.Icon = value; }
        }


        #region Signin Methods

        /// <summary>
        /// Gets the view model of the signin inners.
        /// </summary>
        public object ViewModel
        {
            get
            {
                string key;
                // The token itself is not used; only whether one exists for Identifier decides the
                // view.
                if (PluginManager.CredentialsService.HasSigninToken(Identifier, out key))
                {
                    return CustomizationViewModel;
                }
                else
                {
                    return SignInViewModel;
                }
            }
        }


        /// <summary>
        /// Perform the signin cancellation actions.
        /// </summary>
        void Cancel()
        {
            NotifyPropertyChanged(() => ViewModel);
        }


        /// <summary>
        /// Perform the siginin actions.
        /// </summary>
        void Okay()
        {
            NotifyPropertyChanged(() => ViewModel);
        }

        /// <summary>
        /// Sign out of signed in namespace.
        /// </summary>
        public void SignOut()
        {
            var name = WDLocale.LocaleMgr.Instance.LookupString(Name, null);
            var msg = string.Format(WDLocale.LocaleMgr.Instance.LookupString("SIGN_OUT_lbl", null), name);
            var result = MVVM.Services.DialogService.ShowWarning(msg, "OK_btn", "CANCEL_btn", "SIGN_OUT_btn");
            // The dialog result is checked first, so sign-out is only attempted after the user
            // confirms. The view switches only if the credentials service reports success.
            if (result == true && PluginManager.CredentialsService.SignOut(this.CustomizationViewModel.NamespaceViewModel.Namespace.Source.ID))
            {
                NotifyPropertyChanged(() => ViewModel);
            }
        }

        #endregion
    }
}
