/*
 * Adapts a plugin sign-in view model to the dialog-result contract, starting its session with
 * login requested. Setting the true or false dialog action also installs that same delegate as the
 * sign-in view's OK or cancel callback, so the sign-in view can end the dialog directly. The three
 * commands are created lazily on first read and can execute only while their matching action is
 * non-null.
 */
using ObsaVio.DevicePlugin;
using MVVM;
using System;
using System.Windows.Input;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class CloudSignInViewModel : IDialogResult
    {
        public CloudSignInViewModel( ISignInViewModel viewmodel )
        {
            SignInViewModel = viewmodel;
            // CredentialsPath is set before InitSession, in the same order the wizard page uses.
            SignInViewModel.CredentialsPath = PluginManager.CredentialsService.CredentialsPath;
            SignInViewModel.InitSession( PluginManager.CredentialsService.TransportPluginsPath, Login: true );
        }
        public ISignInViewModel SignInViewModel { get; private set; }

        #region IDialogResult
        /// <summary>
        /// Backing field kept in step with the sign-in view's OkayAction by the setter below.
        /// </summary>
        private Action _dialogResultTrueAction;
        public Action DialogResultTrueAction
        {
            get
            {
                return _dialogResultTrueAction;
            }
            set
            {
                _dialogResultTrueAction = value;
                // The sign-in view receives the delegate at assignment time, so a later
                // replacement takes effect there only through this setter again.
                SignInViewModel.OkayAction = DialogResultTrueAction;
            }
        }
        private Action _dialogResultFalseAction;
        public Action DialogResultFalseAction
        {
            get
            {
                return _dialogResultFalseAction;
            }
            set
            {
                _dialogResultFalseAction = value;
                SignInViewModel.CancelAction = DialogResultFalseAction;
            }
        }
        /// <summary>
        /// Has no counterpart on the sign-in view, so it can run only through
        /// DialogResultNullCommand.
        /// </summary>
        public Action DialogResultNullAction { get; set; }

        public ICommand DialogResultTrueCommand
        {
            get
            {
                if( _dialogResultTrueCommand == null )
                {
                    // The execute lambda reads the action when invoked, not when created, so an
                    // action assigned after the command was first read is still the one called.
                    _dialogResultTrueCommand = new RelayCommand( param => this.DialogResultTrueAction(), param => this.DialogResultTrueAction != null );
                }

                return _dialogResultTrueCommand;
            }
        }

        public ICommand DialogResultFalseCommand
        {
            get
            {
                if( _dialogResultFalseCommand == null )
                {
                    _dialogResultFalseCommand = new RelayCommand( param => this.DialogResultFalseAction(), param => this.DialogResultFalseAction != null );
                }

                return _dialogResultFalseCommand;
            }
        }
        public ICommand DialogResultNullCommand
        {
            get
            {
                if( _dialogResultNullCommand == null )
                {
                    _dialogResultNullCommand = new RelayCommand( param => this.DialogResultNullAction(), param => this.DialogResultNullAction != null );
                }

                return _dialogResultNullCommand;
            }
        }

        /// <summary>
        /// Each field stays null until its command getter first runs, and is then reused for every
        /// later read.
        /// </summary>
        protected ICommand _dialogResultTrueCommand, _dialogResultFalseCommand, _dialogResultNullCommand;
        #endregion IDialogResult
    }
}
