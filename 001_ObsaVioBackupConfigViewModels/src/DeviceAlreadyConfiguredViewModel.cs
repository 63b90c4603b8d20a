using System;
using MVVM;
using ObsaVio.Backup;

namespace ObsaVio.BackupConfig.ViewModels
{
    /// <summary>
    /// Dialog that asks whether to use the plan that already backs up to the device; true for
    /// yes.
    /// </summary>
    public class DeviceAlreadyConfiguredViewModel : IDialogResult
    {
        public DeviceAlreadyConfiguredViewModel(IBackupPlan plan)
        {
            Plan = plan;
        }

        public IBackupPlan Plan { get; private set; }

        public string Title
        {
            get { return "MAIN_win"; }
        }

        public Action DialogResultTrueAction { get; set; }
        public Action DialogResultFalseAction { get; set; }
        public Action DialogResultNullAction { get; set; }
    }
}
