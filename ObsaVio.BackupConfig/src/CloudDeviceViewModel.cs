/*
 * Wraps a cloud device view model for the backup configuration UI, tracking whether a sign-in
 * token exists and offering that token's volume as the only selectable volume. Backup and restore
 * plans are filled with device details, store paths built from the device ID and the plan
 * service's store names, a friendly display path and a compiled transport-root regex. Init
 * re-reads the sign-in state after construction, after a confirmed and successful sign-out, and
 * after every request for a sign-in page. The sign-in page it hands out configures the plan
 * through either ConfigureBackupPlan or ConfigureRestorePlan, chosen by the guest-restore flag.
 */
using ObsaVio.DevicePlugin;
using MVVM;
using MVVM.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using WDLocale;
using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class CloudDeviceViewModel : BackupDeviceViewModel, ICloudServiceViewModel
    {
        public CloudDeviceViewModel( DevicePlugin.IDeviceViewModel deviceviewmodel, bool isCalledFromInstaller )
            : base( deviceviewmodel, isCalledFromInstaller )
        {
            // The command ignores its parameter and always routes to SignOut, which asks for
            // confirmation before doing anything.
            SignOutCommand = new RelayCommand( param => SignOut() );
            Init();
        }

        /// <summary>
        /// When the wrapped view model is not a cloud device view model, or has no sign-in view
        /// model, the state resets to signed out with no volumes.
        /// </summary>
        private void Init()
        {
            IsSignedIn = false;
            string volume = null;
            if( ViewModel is DevicePlugin.ICloudDeviceViewModel && ( (DevicePlugin.ICloudDeviceViewModel)ViewModel ).SignInViewModel != null )
            {
                // HasSigninToken also returns the token's volume through the out parameter; volume
                // stays null when this check is skipped.
                IsSignedIn = PluginManager.CredentialsService.HasSigninToken( ViewModel.DeviceUniqueID, out volume );
            }

            // A null or empty volume yields an empty array rather than one blank entry, so Volumes
            // holds either nothing or exactly one non-empty name.
            Volumes = ( string.IsNullOrEmpty( volume ) ) ? new string[0] : new[] { volume };
            SelectedVolume = volume;

            // The properties are plain auto-properties, so the change notifications must be raised
            // here by hand after all three are set.
            NotifyPropertyChanged( () => IsSignedIn );
            NotifyPropertyChanged( () => Volumes );
            NotifyPropertyChanged( () => SelectedVolume );
        }

        /// <summary>
        /// Only an explicit true answer from the warning proceeds; a null result or false leaves
        /// everything untouched, and Init runs only when the credentials service reports that the
        /// sign-out succeeded.
        /// </summary>
        private void SignOut()
        {
            string deviceName = LocaleMgr.Instance.LookupString( Name );
            string msg = string.Format( LocaleMgr.Instance.LookupString( "SIGN_OUT_lbl" ), deviceName );
            var response = DialogService.ShowWarning( msg, "OK_btn", "CANCEL_btn", "SIGN_OUT_btn" );
            if( response.HasValue == true && response.Value == true )
            {
                if( PluginManager.CredentialsService.SignOut( ViewModel.DeviceUniqueID ) == true )
                {
                    Init();
                }
            }
        }

        /// <summary>
        /// Holds zero or one entry, always replaced by Init.
        /// </summary>
        public string[] Volumes { get; private set; }

        /// <summary>
        /// Writes from a binding raise no change notification, since this is an auto-property.
        /// </summary>
        public string SelectedVolume { get; set; }

        public override string Name
        {
            get { return ViewModel.DeviceNameLine1; }
        }
        public override string Name2
        {
            get { return ViewModel.DeviceNameLine2; }
        }


        /// <summary>
        /// Null when the wrapped view model is not a cloud device view model; both configure
        /// methods read TransportRootExpression through it, so they require one.
        /// </summary>
        public ICloudDeviceViewModel CloudViewModel
        {
            get { return ViewModel as DevicePlugin.ICloudDeviceViewModel; }

        }

        /// <summary>
        /// Fills the plan and returns true when no saved plan targets this device or the installer
        /// dialog accepts reuse. Otherwise, in installer mode, the matching saved plan is cloned
        /// and handed to the callback, returning true only if a callback was given; the clone
        /// replaces only the local parameter, so the callback is the sole way it reaches the
        /// caller.
        /// </summary>
        public override bool ConfigureBackupPlan( IBackupPlan plan, Action<IBackupPlan> UpdateBackupPlanAndModel = null )
        {
            var backupPlans = BackupPlanService.GetBackupPlans();
            if( CanConfigureBackupPlan( backupPlans ) == true )
            {
                plan.Target.DeviceInfo = new DeviceInfo
                {
                    VendorID = this.DeviceModel.VendorID,
                    ProductID = this.DeviceModel.ProductID,
                    DeviceName = this.DeviceModel.DeviceName,
                    SerialNumber = this.DeviceModel.SerialNumber,
                    DeviceUniqueID = DeviceModel.DeviceUniqueID,
                    Name = this.Name,
                    Name2 = this.Name2
                };

                plan.Target.ID = ViewModel.DeviceUniqueID;
                // Separators are trimmed so exactly one joins the parts: with a backslash
                // separator, an ID "X\" and a store "\S\" give "X\S".
                plan.Target.RootStore = String.Join( Path.DirectorySeparatorChar.ToString(), plan.Target.ID.TrimEnd( Path.DirectorySeparatorChar ),
                                                        BackupPlanService.BackupStore.Trim( Path.DirectorySeparatorChar ) );
                // Receives the root store computed just above, so it must run after that
                // assignment.
                PluginManager.CredentialsService.FixupBackupPlan( plan, plan.Target.RootStore );
                // Adds the plan's own ID as a third segment, giving a form such as
                // "ID\container\planID".
                plan.Target.Path = String.Join( Path.DirectorySeparatorChar.ToString(), plan.Target.ID.TrimEnd( Path.DirectorySeparatorChar ),
                                                            BackupPlanService.UserContainerStore.Trim( Path.DirectorySeparatorChar ), plan.ID );
                plan.Target.DisplayPath = PluginManager.CredentialsService.FriendlyName( ViewModel.DeviceUniqueID );
                // A new compiled regex is built on every call; an invalid pattern throws here,
                // after the other target fields have already been written.
                var expression = new Regex( this.CloudViewModel.TransportRootExpression, RegexOptions.Compiled );
                plan.Target.TransportRootExpression = expression;
                return true;
            }
            else
            {
                // Outside the installer CanConfigureBackupPlan has already shown the occupied
                // error, so the refusal ends with false.
                if( IsCalledFromInstaller == true )
                {
                    if( backupPlans.Any( x => x.Target.ID.Equals( ViewModel.DeviceUniqueID ) ) == true )
                    {
                        // Uses the same predicate as the Any check above, so a plan is found
                        // whenever this branch is entered.
                        var existingPlan = backupPlans.FirstOrDefault( x => x.Target.ID.Equals( ViewModel.DeviceUniqueID ) );
                        if( existingPlan != null )
                        {
                            plan = BackupPlanService.Clone( existingPlan );

                            if( UpdateBackupPlanAndModel != null )
                            {
                                UpdateBackupPlanAndModel( plan );

                                return true;
                            }
                            else
                            {
                                return false;
                            }

                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }

        }

        /// <summary>
        /// Unlike ConfigureBackupPlan, this performs no occupancy check, sets neither Path nor
        /// calls FixupBackupPlan, marks the plan as a guest restore and returns true for every
        /// plan.
        /// </summary>
        public override bool ConfigureRestorePlan( IBackupPlan plan, Action<IBackupPlan> UpdateBackupPlanAndModel = null )
        {
            plan.Target.DeviceInfo = new DeviceInfo
            {
                VendorID = this.DeviceModel.VendorID,
                ProductID = this.DeviceModel.ProductID,
                DeviceName = this.DeviceModel.DeviceName,
                SerialNumber = this.DeviceModel.SerialNumber,
                DeviceUniqueID = DeviceModel.DeviceUniqueID,
                Name = this.Name,
                Name2 = this.Name2
            };

            plan.IsGuestRestorePlan = true;

            plan.Target.ID = ViewModel.DeviceUniqueID;
            plan.Target.RootStore = String.Join( Path.DirectorySeparatorChar.ToString(), plan.Target.ID.TrimEnd( Path.DirectorySeparatorChar ),
                                                    BackupPlanService.BackupStore.Trim( Path.DirectorySeparatorChar ) );
            plan.Target.DisplayPath = PluginManager.CredentialsService.FriendlyName( ViewModel.DeviceUniqueID );
            var expression = new Regex( this.CloudViewModel.TransportRootExpression, RegexOptions.Compiled );
            plan.Target.TransportRootExpression = expression;

            return true;
        }

        /// <summary>
        /// Returns true when no plan's target ID matches this device by ordinal, case-sensitive
        /// string comparison. On a match, installer mode asks through
        /// DeviceAlreadyConfiguredViewModel and accepts only an explicit true result; otherwise an
        /// error message is shown and false returned.
        /// </summary>
        protected override bool CanConfigureBackupPlan( IEnumerable<IBackupPlan> plans )
        {
            if( plans.Any( x => x.Target.ID.Equals( ViewModel.DeviceUniqueID ) ) == true )
            {
                if( IsCalledFromInstaller == true )
                {
                    IBackupPlan plan = plans.FirstOrDefault( x => x.Target.ID.Equals( ViewModel.DeviceUniqueID ) );
                    var vm = new DeviceAlreadyConfiguredViewModel( plan );
                    var response = DialogService.Show( vm, isModal: false );
                    if( response.HasValue == true && response.Value == true )
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    DialogService.ShowError( "ERROR_MSG_OCCUPIED_txt" );
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        public bool IsSignedIn { get; private set; }
        /// <summary>
        /// The finally block calls Init whether a page is returned, null is returned or an
        /// exception escapes, so the sign-in state is refreshed on every call.
        /// </summary>
        public IPageViewModel CloudSignInViewModel( IBackupPlan plan, IPageViewModel nextPage, IPageViewModel previousPage, Action<IPageViewModel> setCurrentPage, bool isGuestRestore )
        {
            try
            {
                // Method-group conversion fixes the delegate shape, so the optional callback
                // parameter must be passed explicitly by whoever invokes fn.
                Func<IBackupPlan, Action<IBackupPlan>, bool> fn = this.ConfigureBackupPlan;
                if( isGuestRestore == true )
                {
                    fn = this.ConfigureRestorePlan;
                }

                if( ViewModel is DevicePlugin.ICloudDeviceViewModel && ( (DevicePlugin.ICloudDeviceViewModel)ViewModel ).SignInViewModel != null )
                {
                    var vm = ( (DevicePlugin.ICloudDeviceViewModel)ViewModel ).SignInViewModel;
                    return new CloudSignInPageViewModel( vm, plan, nextPage, previousPage, setCurrentPage, fn );
                }
                return null;
            }
            finally
            {
                Init();
            }
        }

        public ICommand SignOutCommand { get; private set; }

        /// <summary>
        /// Opens a non-modal 480-wide dialog whose sign-in session starts with login requested; it
        /// does nothing when the wrapped view model has no sign-in view model.
        /// </summary>
        public void ReAuthenticate()
        {
            if( ViewModel is DevicePlugin.ICloudDeviceViewModel && ( (DevicePlugin.ICloudDeviceViewModel)ViewModel ).SignInViewModel != null )
            {
                var viewModel = ( (DevicePlugin.ICloudDeviceViewModel)ViewModel ).SignInViewModel;
                var vm = new CloudSignInViewModel( viewModel );
                MVVM.Services.DialogService.Show( vm, isModal: false, width: 480 );
            }
        }
    }
}
