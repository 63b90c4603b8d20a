/*
 * Backs a dialog for customizing a backup plan, working on a clone of the given plan and exposing
 * one entry per backup source for the view to list. The constructor adds the local computer entry
 * at once if the plan already has that source. It then starts a separate task that walks the
 * registered cloud devices, adds any missing ones to the cloned plan, and queues each wrapped
 * entry through the dispatcher. The confirm command reads the clone's included paths, so
 * confirming is possible only once the first included path is non-empty.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObsaVio.Backup;
using ObsaVio.BackupConfig.Models.Customize;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;
using ObsaVio.DevicePlugin;
using MVVM;
using WDTransport.Factories;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class BackupCustomizationViewModel :
        ObservableObject,
        IDialogResult
    {
        /// <summary>
        /// Holds both the local computer's SourceCustomizationViewModel and the
        /// SignInSourceCustomizationViewModel wrappers for cloud devices; cloud entries are
        /// appended only inside the dispatcher callback in OnAddCloudServices.
        /// </summary>
        private List<object> SourceViewModels;

        protected ICommand _dialogResultTrueCommand;
        protected ICommand _dialogResultFalseCommand;
        protected ICommand _dialogResultNullCommand;

        /// <summary>
        /// Only the first included path is checked: no paths at all, or a first path that is null
        /// or empty, counts as empty, so paths ["", "D:\Data"] still count as empty.
        /// </summary>
        private bool IsSelectionEmpty
        {
            get { return String.IsNullOrEmpty(Plan.IncludedPaths.FirstOrDefault()); }
        }

        public IBackupPlan Plan
        {
            get; private set;
        }

        public IEnumerable<object> Sources
        {
            // Returns a new array copy on every read, so a binding that re-reads after the Sources
            // notification sees the entries added since.
            get { return SourceViewModels.ToArray(); }
        }

        public BackupCustomizationViewModel(IBackupPlan plan)
        {
            // Later edits, including sources added by OnAddCloudServices, go to Plan, the value
            // returned by Clone, not to the plan argument.
            Plan = Backup.BackupServices.BackupPlanService.Clone(plan);
            SourceViewModels = new List<object>();

            INamespace nm = null;
            // The local computer entry appears only if the plan already has a source with this ID;
            // unlike cloud devices, no source is created for it here.
            var current = Plan.Sources.FirstOrDefault(x => x.ID == "My Computer");
            if (current != null)
            {
                nm = new MyComputerNamespace(current, Plan.Target.ID);
                // Null is passed where cloud entries pass their sign-out handler, matching
                // CanSignOut being false.
                var vm = new SourceCustomizationViewModel(nm, null);
                vm.Name = "MY_COMPUTER_lbl";
                vm.Icon = new Uri("pack://application:,,,/SydeDor;component/Images/icn_mycomputer.png", UriKind.Absolute);
                vm.CanSignOut = false;
                SourceViewModels.Add(vm);
            }

            // Cloud entries load on a separate task, so the constructor returns with at most the
            // local entry in Sources and the rest arrive later.
            Task.Factory.StartNew(OnAddCloudServices);
        }

        /// <summary>
        /// Each device is handled inside its own try block, so an exception for one device is
        /// written to standard error and the loop moves on to the next.
        /// </summary>
        private void OnAddCloudServices()
        {
            INamespace nm = null;

            // Devices are visited in order of their model's unique ID, which sets the order in
            // which their entries are queued.
            foreach(var vm in PluginManager.CloudDeviceViewModels.OfType<ICloudDeviceViewModel>().OrderBy(x => x.DeviceModel.DeviceUniqueID))
            {
                try
                {
                    // The device that is the plan's backup target is skipped, so it is never
                    // offered as a source.
                    if (Plan.Target.ID != vm.DeviceUniqueID)
                    {
                        var current = Plan.Sources.FirstOrDefault(x => x.ID == vm.DeviceUniqueID);
                        // A device without a matching source gets a new enabled one whose root
                        // expression is a compiled regex built from the session factory's pattern
                        // for that device, and it is added to the cloned plan.
                        if (current == null)
                        {
                            var pattern = SessionFactory.GetAbstractRootExpression(vm.DeviceUniqueID);
                            current = new BackupSource
                            {
                                ID = vm.DeviceUniqueID,
                                IsEnabled = true,
                                TransportRootExpression = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.Compiled)
                            };
                            Plan.AddSource(current);
                        }

                        var signInViewModel = vm.SignInViewModel;
                        var signInCustomizationViewModel = new SignInSourceCustomizationViewModel(vm.DeviceUniqueID, signInViewModel);

                        nm = new CloudServiceNamespace(current, vm.DeviceName);
                        // The wrapper's SignOut method becomes the entry's sign-out callback, and
                        // the wrapper is linked back to the entry below, so each holds the other.
                        var svm = new SourceCustomizationViewModel(nm, signInCustomizationViewModel.SignOut);
                        svm.Name = vm.DeviceName;
                        svm.Icon = vm.DeviceImageFrontFacing;
                        svm.CanSignOut = true;

                        signInCustomizationViewModel.CustomizationViewModel = svm;

                        // The list add and the Sources change notification are queued through
                        // Dispatcher.BeginInvoke instead of running on this task's thread; the
                        // captured wrapper is declared per iteration, so each queued callback adds
                        // its own device.
                        Dispatcher.BeginInvoke(
                            new Action(
                                delegate
                                {
                                    SourceViewModels.Add(signInCustomizationViewModel);
                                    NotifyPropertyChanged(() => Sources);
                                }));
                    }
                }
                catch(Exception e)
                {
                    Console.Error.WriteLine(e.ToString());
                }
            }
        }

        #region IDialogResult
        public bool IsEnabled
        {
            get { return true; }
        }

        public string Cursor
        {
            get { return IsEnabled ? "Arrow" : "Wait"; }
        }

        public string Title
        {
            get { return "CUSTOMIZE_BACKUP_title"; }
        }

        public Action DialogResultTrueAction
        {
            get;
            set;
        }

        public Action DialogResultFalseAction
        {
            get;
            set;
        }

        public Action DialogResultNullAction
        {
            get;
            set;
        }

        public ICommand DialogResultTrueCommand
        {
            get
            {
                // Created on first read and cached; it can execute only when an action is assigned
                // and IsSelectionEmpty is false.
                return _dialogResultTrueCommand ?? (_dialogResultTrueCommand = new RelayCommand(
                    param => DialogResultTrueAction.Invoke(),
                    param => DialogResultTrueAction != null && !IsSelectionEmpty));
            }
        }

        public ICommand DialogResultFalseCommand
        {
            get
            {
                // Unlike the confirm command, cancel and close only require their action to be
                // assigned.
                return _dialogResultFalseCommand ?? (_dialogResultFalseCommand = new RelayCommand(
                    param => DialogResultFalseAction.Invoke(),
                    param => DialogResultFalseAction != null));
            }
        }

        public ICommand DialogResultNullCommand
        {
            get
            {
                return _dialogResultNullCommand ?? (_dialogResultNullCommand = new RelayCommand(
                    param => DialogResultNullAction.Invoke(),
                    param => DialogResultNullAction != null));
            }
        }
        #endregion IDialogResult
    }
}
