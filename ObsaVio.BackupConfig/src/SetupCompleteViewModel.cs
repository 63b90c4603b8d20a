/*
 * Backs the last page of the backup setup wizard, which summarizes the configured backup plan and
 * starts it. The summary text properties read the shared ConfigModel's BackupPlan. Three commands
 * open dialogs on that plan, and when a dialog is accepted they write its plan back into the model
 * and refresh the matching text. Finishing the page saves the plan, starts a backup, and signals a
 * named system event. When the page was opened from the installer, it also launches the app
 * manager if it is present.
 */
#region Using Directives

using ObsaVio.BackupConfig.Models;
using ObsaVio.BackupConfig.ViewModels.Customize;

using MVVM.Services;

using System.Windows.Input;
using System;
using System.Linq.Expressions;
using System.Diagnostics;
using System.IO;
using WDUtilities;

using WDLocale;
using ObsaVio.Backup.BackupServices;
#endregion // UsingDirectives

namespace ObsaVio.BackupConfig.ViewModels
{
    public class SetupCompleteViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared wizard state. Every summary property reads Model.BackupPlan, and every accepted
        /// dialog replaces it, so it must be set before any binding reads these properties.
        /// </summary>
        readonly ConfigModel Model;
        bool _isCalledFromInstaller;
        #region Fields

        /// <summary>
        /// Remembered between runs of the password dialog so that reopening the dialog fills in the
        /// last accepted password; it is null until a dialog is accepted.
        /// </summary>
        string password;         

        ICommand _passwordProtectCommand;
        ICommand _modifyScheduleCommand;
        ICommand _customizeCommand;

        #endregion
        #region Properties
        public SetupCompleteCommands CommandViewModel { get; private set; }


        #endregion

        #region Constructors

        public SetupCompleteViewModel(ConfigModel model, bool isCalledFromInstaller)
        {
            _isCalledFromInstaller = isCalledFromInstaller;
            this.Model = model;
            this.CommandViewModel = new SetupCompleteCommands();
        }


        /// <summary>
        /// Same save, start and signal sequence as OnNavigateNext, but without the installer
        /// follow-up launch.
        /// </summary>
        protected void NextPage()
        {
            // Called outside the try block, so an exception while saving reaches the caller
            // instead of being logged.
            Model.SaveBackupPlan();
            try
            {
                BackupPlanService.BackupNow(Model.BackupPlan);

                IntPtr setupExitEvent;  // async event for exiting the app
                // A manual-reset event (true) that starts unsignaled (false), opened by name so
                // that another process using the same name gets the same kernel event.
                setupExitEvent = WinApi.CreateEvent(IntPtr.Zero, true, false, "BackupInstaller-EXIT-EVENT-56393B91-A12A-47F6-921B-31EAA70DE5A3");
                // Once signaled, a manual-reset event stays signaled until it is reset, so every
                // process waiting on this name is released.
                WinApi.SetEvent(setupExitEvent);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SetupCompleteViewModel, NextPage: {0}", e.ToString());
            }
        }
        #endregion // Constructors

        #region Presentation Properties
        public String SetupCompleteText
        {
            get
            {
                // Reads the static flag on SelectDeviceViewModel, not this instance's
                // _isCalledFromInstaller field.
                if (SelectDeviceViewModel._isCalledFromInstaller)
                {
                    return LocaleMgr.Instance.LookupString("SETUP_COMPLETE_info", "WDBackup");
                }
                else
                {
                    // The device name is itself passed through the locale lookup before it is
                    // placed into the format string.
                    return string.Format(
                               WDLocale.LocaleMgr.Instance.LookupString("DEVICE_SELECTED_txt", "WDBackup"), LocaleMgr.Instance.LookupString(Model.BackupPlan.Target.DeviceInfo.Name, "WDBackup"));
                }         
            }
        }

        public String SelectedFilesText
        {
            get
            {
                return BackupConfigHelper.BackupIncludesText(Model.BackupPlan);
            }
        }

        public String BackupScheduleText
        {
            get
            {
                return BackupConfigHelper.GetScheduleString(Model.BackupPlan.Schedule.Trigger);
            }
        }

        /// <summary>
        /// Plain flag with no change notification of its own; the password command recomputes it
        /// from the plan's EncryptHash after each dialog.
        /// </summary>
        public Boolean PasswordProtected { get; set; }

        public String PasswordProtectDataText
        {
            get
            {
                if (PasswordProtected)
                    return WDLocale.LocaleMgr.Instance.LookupString("PASSWORD_PROTECTION_ON_txt", "WDBackup");
                else
                    return WDLocale.LocaleMgr.Instance.LookupString("PASSWORD_PROTECT_DATA_txt", "WDBackup");
            }
        }


        #endregion

        #region Commands
        public ICommand PasswordProtectCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings always receive
                // the same instance.
                if (_passwordProtectCommand == null)
                {
                    _passwordProtectCommand = new MVVM.RelayCommand(param =>
                    {
                        this.DispatcherNotifyPropertyChanged(() => PasswordProtected);
                        PasswordProtectViewModel vm = new PasswordProtectViewModel(this.Model.BackupPlan);
                        // Both the password and its confirmation are prefilled with the remembered
                        // value, so the dialog opens already matching.
                        vm.Password = this.password;
                        vm.PasswordVerify = this.password;

                        bool? result = DialogService.Show(vm);
                        // A null result (dialog closed with no answer) is treated the same as a
                        // cancel.
                        if (result.HasValue && result.Value)
                        {
                            this.password = vm.Password;
                            this.Model.BackupPlan = vm.Plan;
                        }

                        // Recomputed whether or not the dialog was accepted: any non-empty
                        // EncryptHash on the current plan means protection is on.
                        this.PasswordProtected = !String.IsNullOrEmpty(this.Model.BackupPlan.EncryptHash);
                        this.NotifyPropertyChanged(() => PasswordProtectDataText);
                        this.DispatcherNotifyPropertyChanged(() => PasswordProtected);
                    });
                }
                return _passwordProtectCommand;
            }
        }

        public ICommand ModifyScheduleCommand
        {
            get
            {
                if (_modifyScheduleCommand == null)
                {
                    _modifyScheduleCommand = new MVVM.RelayCommand(param =>
                    {
                        BackupScheduleViewModel vm = new BackupScheduleViewModel(this.Model.BackupPlan);
                        bool? result = DialogService.Show(vm);
                        // Only an accepted dialog replaces the plan; a cancel leaves the model and
                        // the schedule text unchanged.
                        if (result.HasValue && result.Value)
                        {
                            this.Model.BackupPlan = vm.Plan;
                            this.NotifyPropertyChanged(() => BackupScheduleText);
                        }
                    });
                }
                return _modifyScheduleCommand;
            }
        }

        public ICommand CustomizeCommand
        {
            get
            {
                if (_customizeCommand == null)
                {
                    _customizeCommand = new MVVM.RelayCommand(param =>
                    {
                        BackupCustomizationViewModel vm = new BackupCustomizationViewModel(this.Model.BackupPlan);
                        bool? result = DialogService.Show(vm,
                                                          true,
                                                          660, 470,
                                                          640, 470);
                        if (result.HasValue && result.Value)
                        {
                            // The accepted plan replaces the model's plan, and only
                            // SelectedFilesText is refreshed, since that is the summary line this
                            // dialog affects.
                            this.Model.BackupPlan = vm.Plan;
                            this.NotifyPropertyChanged(() => SelectedFilesText);
                        }
                    });
                }
                return _customizeCommand;
            }
        }

        #endregion

        public string FirstBackupText
        {
            get
            {
                // Takes the parent of the parent of the roaming application data folder. For
                // example, C:\Users\Name\AppData\Roaming gives C:\Users\Name, which is the value
                // inserted into the localized text.
                return string.Format(
                        WDLocale.LocaleMgr.Instance.LookupString("FIRST_BACKUP_DEFAULT_txt", "WDBackup"),
                            (Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
                                .Parent).FullName
                           );
            }
        }

        #region IPageViewModel

        public override string NextText
        {
            get { return LocaleMgr.Instance.LookupString("START_BACKUP_txt", "WDBackup"); }
        }
        /// <summary>
        /// The Next button is always enabled on this page and, via NextText, is labelled as
        /// starting the backup.
        /// </summary>
        public override bool NextEnabled
        {
            get { return true; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public string Cursor
        {
            get
            {
                // IsEnabled always returns true, so this always returns "Arrow".
                if (!IsEnabled)
                    return "Wait";
                else
                    return "Arrow";
            }
        }

        /// <summary>
        /// This is the final wizard page; NavigateNext likewise returns null because there is no
        /// following page.
        /// </summary>
        public override bool HasNextPage
        {
            get { return false; }
        }

        public override bool OnNavigateNext()
        {
            // Persists the plan first so that the backup started on the next line runs with the
            // settings saved from this wizard.
            Model.SaveBackupPlan();
            try
            {
                BackupPlanService.BackupNow(Model.BackupPlan);
                IntPtr setupExitEvent;  // async event for exiting the app
                setupExitEvent = WinApi.CreateEvent(IntPtr.Zero, true, false, "BackupInstaller-EXIT-EVENT-56393B91-A12A-47F6-921B-31EAA70DE5A3");
                WinApi.SetEvent(setupExitEvent);
                if (_isCalledFromInstaller)
                {
                    ProcessStartInfo startInfo = null;

                    // On a 64-bit OS this uses the 32-bit Program Files folder, since that is
                    // where the app manager path below is looked up.
                    string programfiles_path = Environment.Is64BitOperatingSystem ?
                        Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) :
                        Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

                    // Starts with a backslash, so it can be appended directly to the folder path,
                    // which has no trailing separator.
                    String appmgr_launch_path = "\\obsavio\\wd app manager\\wdappmanager.exe";

                    // If the executable is missing, nothing is launched and no error is raised.
                    if (File.Exists(programfiles_path + appmgr_launch_path))
                    {
                        startInfo = new ProcessStartInfo(programfiles_path + appmgr_launch_path, "-launchbackupdefault");
                        startInfo.UseShellExecute = true;
                        Process.Start(startInfo);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in starting the backup, signaling the event or launching the app
                // manager is only written to standard error; navigation still reports success.
                Console.Error.WriteLine("SetupCompleteViewModel, OnNavigateNext: {0}", e.ToString());
            }
            return true;
        }

        public override IPageViewModel NavigateNext
        {
            get { return null; }
        }


        #endregion
    }
}
