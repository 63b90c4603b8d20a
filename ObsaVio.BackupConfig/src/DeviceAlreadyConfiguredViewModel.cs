/*
 * Dialog view model holding the plan already found on a device; it closes through the actions that
 * DialogService.Show assigns. Each command is built on first read and cached in its field, and
 * runs its action when invoked. A command stays disabled while its action is null, so its button
 * does nothing until Show has set the actions.
 */
using System;
using System.Windows.Input;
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
        protected ICommand _dialogResultTrueCommand;
        protected ICommand _dialogResultFalseCommand;

        public DeviceAlreadyConfiguredViewModel(IBackupPlan plan)
        {
            Plan = plan;
        }

        public IBackupPlan Plan { get; private set; }

        public string Title
        {
            // A locale key, not text: DialogService.Show finds this property by reflection and
            // looks the key up for the window's caption.
            get { return "MAIN_win"; }
        }

        public Action DialogResultTrueAction { get; set; }
        public Action DialogResultFalseAction { get; set; }
        public Action DialogResultNullAction { get; set; }

        public ICommand DialogResultTrueCommand
        {
            get
            {
                if (_dialogResultTrueCommand == null)
                {
                    _dialogResultTrueCommand = new RelayCommand(param => DialogResultTrueAction(), param => DialogResultTrueAction != null);
                }
                return _dialogResultTrueCommand;
            }
        }

        public ICommand DialogResultFalseCommand
        {
            get
            {
                if (_dialogResultFalseCommand == null)
                {
                    _dialogResultFalseCommand = new RelayCommand(param => DialogResultFalseAction(), param => DialogResultFalseAction != null);
                }
                return _dialogResultFalseCommand;
            }
        }
    }
}
