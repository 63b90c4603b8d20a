/*
 * Serves as a wizard page that hosts a plugin sign-in view, starting its session without logging
 * in and routing the view's OK callback back into the page. Moving forward runs the supplied
 * configure function on the plan with no callback and switches to the next page only when it
 * returns true; moving back switches straight to the previous page.
 */
using MVVM;
using System;
using System.Windows.Input;
using ObsaVio.Backup;
using ObsaVio.DevicePlugin;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class CloudSignInPageViewModel : BaseViewModel
    {
        private IPageViewModel PreviousPage;
        private IPageViewModel NextPage;
        private IBackupPlan Plan;
        private Func<IBackupPlan, Action<IBackupPlan>, bool> ConfigurePlan;
        private Action<IPageViewModel> ChangePage;

        public CloudSignInPageViewModel( ISignInViewModel viewmodel, IBackupPlan plan, IPageViewModel nextPage, IPageViewModel previousPage, Action<IPageViewModel> setCurrentPage, Func<IBackupPlan, Action<IBackupPlan>, bool> configurePlan )
        {
            IsEnabled = true;
            SignInViewModel = viewmodel;
            // Routing the sign-in view's OK to Okay makes a completed sign-in run OnNext and so
            // try to configure the plan.
            SignInViewModel.OkayAction = this.Okay;
            SignInViewModel.CancelAction = this.Cancel;
            // CredentialsPath is assigned before InitSession so the session starts with it already
            // set.
            SignInViewModel.CredentialsPath = PluginManager.CredentialsService.CredentialsPath;
            SignInViewModel.InitSession( PluginManager.CredentialsService.TransportPluginsPath, Login: false );
            Plan = plan;
            ConfigurePlan = configurePlan;
            ChangePage = setCurrentPage;
            NextPage = nextPage;
            PreviousPage = previousPage;
            CommandViewModel = new SelectDeviceCommands( OnNext, IsNextEnabled, OnPrevious );
        }

        private void OnNext()
        {
            // A false result, such as a refused occupied device, keeps the wizard on this page.
            if( ConfigurePlan( Plan, null ) == true )
            {
                ChangePage.Invoke( NextPage );
            }
        }

        private void OnPrevious()
        {
            ChangePage.Invoke( PreviousPage );
        }

        public SelectDeviceCommands CommandViewModel { get; private set; }

        public ISignInViewModel SignInViewModel { get; private set; }
        /// <summary>
        /// Returns false for any argument.
        /// </summary>
        public bool IsNextEnabled( object o )
        {
            return false;
        }

        public bool IsEnabled { get; set; }

        public string Cursor
        {
            get
            {
                // Computed from IsEnabled, but setting IsEnabled raises no change notification for
                // this property.
                return IsEnabled ? "Arrow" : "Wait";
            }
        }

        public override IPageViewModel NavigateNext { get { return null; } }

        /// <summary>
        /// Cancelling the sign-in view leaves the page and plan unchanged.
        /// </summary>
        private void Cancel()
        {
        }

        private void Okay()
        {
            this.OnNext();
        }
    }
}
