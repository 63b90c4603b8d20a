/*
 * Dialog view model that holds a URL and exposes three result commands (true, false, null) for the
 * dialog to bind. Each command is built lazily on first read and wraps the matching Action in a
 * RelayCommand. A command can execute only while its action is assigned, so the dialog host must
 * set the actions before the buttons do anything. Title returns a fixed key string.
 */
using MVVM;
using System;
using System.Windows.Input;

namespace ObsaVio.BackupConfig.ViewModels
{
    class SwitchServerViewModel : IDialogResult
    {
        /// <summary>
        /// Cached so that every read of a command property returns the same instance to bindings.
        /// </summary>
        protected ICommand _dialogResultTrueCommand;
        protected ICommand _dialogResultFalseCommand;
        protected ICommand _dialogResultNullCommand;

        /// <summary>
        /// Auto-property with no change notification of its own, so bindings see only the value
        /// present when they read it.
        /// </summary>
        public string URL { get; set; }

        public string Title
        {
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
                    // The execute lambda reads DialogResultTrueAction when it runs, not when the
                    // command is built. Assigning the action after the first read still takes
                    // effect.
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
