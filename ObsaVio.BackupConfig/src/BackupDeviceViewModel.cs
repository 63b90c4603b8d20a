using System;
using System.Collections.Generic;
using MVVM;
using ObsaVio.Backup;
using ObsaVio.DevicePlugin;

namespace ObsaVio.BackupConfig.ViewModels
{
    /// <summary>
    /// A device that the wizard can back up to or restore from, over the view model that its
    /// plug-in gives.
    /// </summary>
    public abstract class BackupDeviceViewModel : ObservableObject
    {
        protected BackupDeviceViewModel(IDeviceViewModel viewModel, bool isCalledFromInstaller)
        {
            ViewModel = viewModel;
            IsCalledFromInstaller = isCalledFromInstaller;
        }

        public IDeviceViewModel ViewModel { get; private set; }

        public bool IsCalledFromInstaller { get; private set; }

        public virtual IDeviceModel DeviceModel
        {
            get { return ViewModel.DeviceModel; }
            set { ViewModel.DeviceModel = value; }
        }

        public string FriendlyName
        {
            get { return ViewModel.DeviceName; }
        }

        /// <summary>
        /// The device's name lines, locale keys.
        /// </summary>
        public abstract string Name { get; }
        public abstract string Name2 { get; }

        /// <summary>
        /// Makes the plan back up to the device; false when it may not.
        /// </summary>
        public abstract bool ConfigureBackupPlan(IBackupPlan plan, Action<IBackupPlan> UpdateBackupPlanAndModel = null);

        /// <summary>
        /// Makes the plan a guest restore plan that reads the device's backups.
        /// </summary>
        public abstract bool ConfigureRestorePlan(IBackupPlan plan, Action<IBackupPlan> UpdateBackupPlanAndModel = null);

        /// <summary>
        /// Whether a new plan may back up to the device, given the plans there are.
        /// </summary>
        protected abstract bool CanConfigureBackupPlan(IEnumerable<IBackupPlan> plans);
    }

    /// <summary>
    /// A cloud storage service as a destination.
    /// </summary>
    public interface ICloudServiceViewModel
    {
    }
}
