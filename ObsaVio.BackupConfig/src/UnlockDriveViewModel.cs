/*
 * Dialog view model that launches an external unlocker when the user confirms. The unlocker is
 * given as a Process.Start argument at construction. The true command schedules the launch on a
 * background task and then runs DialogResultTrueAction right away, so the dialog closes without
 * waiting. The false and null commands only invoke their actions. Each command is created on first
 * read and can execute only while its action is assigned.
 */
using MVVM;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class UnlockDriveViewModel : IDialogResult
    {
        /// <summary>
        /// Passed unchanged to Process.Start and fixed for the object's lifetime.
        /// </summary>
        private readonly string Unlocker;

        public UnlockDriveViewModel(string unlocker)
        {
            Unlocker = unlocker;
        }

        public string Title
        {
            get { return "MAIN_win"; }
        }

        /// <summary>
        /// Any exception from the launch is caught and discarded, so the background task never ends
        /// faulted.
        /// </summary>
        private void UnlockDevice()
        {
            try
            {
                Process.Start(Unlocker);
            }
            catch (System.Exception)
            {
            }
        }
        protected ICommand _dialogResultTrueCommand;
        protected ICommand _dialogResultFalseCommand;
        protected ICommand _dialogResultNullCommand;

        public System.Action DialogResultTrueAction
        {
            get;
            set;
        }

        public System.Action DialogResultFalseAction
        {
            get;
            set;
        }

        public System.Action DialogResultNullAction
        {
            get;
            set;
        }

        public ICommand DialogResultTrueCommand
        {
            get
            {
                if (_dialogResultTrueCommand == null)
                {
                    _dialogResultTrueCommand = new RelayCommand(param =>
                    {
                        // Not awaited: the result action below runs as soon as the task is
                        // scheduled, whatever the launch outcome.
                        Task.Factory.StartNew(() => UnlockDevice());
                        DialogResultTrueAction();
                    }, param => DialogResultTrueAction != null);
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

        public ICommand DialogResultNullCommand
        {
            get
            {
                if (_dialogResultNullCommand == null)
                {
                    _dialogResultNullCommand = new RelayCommand(param => DialogResultNullAction(), param => DialogResultNullAction != null);
                }
                return _dialogResultNullCommand;
            }
        }
    }
}
