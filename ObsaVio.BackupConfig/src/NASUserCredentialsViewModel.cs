/*
 * Backs a credentials dialog: the user picks one of the given users, enters a password if that
 * user has one, and confirms. Confirming runs a local login against the stored URL through an
 * Orion client and calls DialogResultTrueAction only when that login throws nothing. Failures go
 * to ShowError instead. IsEnabled is off for the length of the check, which also switches Cursor
 * to the wait cursor. The three dialog actions are assigned by whoever shows the dialog, and each
 * command stays disabled until its action is set.
 */
using MVVM;
using MVVM.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WDOrionAPI;
using WDOrionAPI.Serializable;
using WDTransport.Extensions;
using static MVVM.Services.DialogService;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class NASUserCredentialsViewModel : ObservableObject, IDialogResult
    {
        protected readonly Uri Url;

        protected User _user;
        private bool _isEnabled;
        protected ICommand _dialogResultTrueCommand;
        protected ICommand _dialogResultFalseCommand;
        protected ICommand _dialogResultNullCommand;

        public NASUserCredentialsViewModel(IEnumerable<User> users, Uri url)
        {
            IsEnabled = true;

            Users = users;
            // Preselects the first admin. With no admin in the list, User stays null and
            // ShowPasswordBox is false. Going through the setter also clears Password.
            User = Users.FirstOrDefault(x => x.IsAdmin);

            Url = url;
        }

        public User User
        {
            get
            {
                return _user;
            }
            set
            {
                // Cleared before switching users, so a password typed for one user is not kept for
                // another; its change is announced along with User and ShowPasswordBox, which
                // depends on User.
                Password = null;
                _user = value;
                NotifyPropertyChanged(() => Password);
                NotifyPropertyChanged(() => User);
                NotifyPropertyChanged(() => ShowPasswordBox);
            }
        }

        public IEnumerable<User> Users { get; private set; }

        public string Password { get; set; }

        public string Title { get { return "MAIN_win"; } }

        public bool ShowPasswordBox
        {
            get
            {
                return User != null && User.IsPassword /* password protected*/;
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                NotifyPropertyChanged(() => IsEnabled);
                // Cursor is derived from IsEnabled, so it has to be announced here too.
                NotifyPropertyChanged(() => Cursor);
            }
        }

        public string Cursor
        {
            get
            {
                return IsEnabled ? "Arrow" : "Wait";
            }
        }

        protected bool CheckUserCredentials()
        {
            try
            {
                // Disabled before the login and restored in finally, so the dialog comes back
                // enabled whether the login succeeds or throws.
                IsEnabled = false;

                using (var orion = new Orion(baseUrl: Url))
                {
                    // Success is simply the absence of an exception; the client is disposed right
                    // after this call.
                    orion.LocalLogin(User.UserName, Password);
                }

                return true;
            }
            catch (Exception exception)
            {
                String message = exception.Message;
                // Exceptions are mapped to transport exceptions. An unknown user or denied access
                // is reported with the invalid-credentials message key, and anything else with the
                // exception's own text.
                var transportException = exception.ToTransportException();
                if (transportException is WDTransport.Extensions.InvalidUserException || transportException is WDTransport.Extensions.AccessDeniedException)
                {
                    message = "ERROR_MSG_INVALID_CREDENTIALS_txt";
                }

                ShowError(message);
            }
            finally
            {
                IsEnabled = true;
            }

            // Reached only after an error has been shown.
            return false;
        }

        public Action DialogResultTrueAction { get; set; }

        public Action DialogResultFalseAction { get; set; }

        public Action DialogResultNullAction { get; set; }

        public ICommand DialogResultTrueCommand
        {
            get
            {
                // Created on the first get and cached, so every binding receives the same command
                // instance.
                return _dialogResultTrueCommand
                        ?? (_dialogResultTrueCommand = new RelayCommand(param =>
                        {
                            try
                            {
                                // The true action runs only after a successful login; an exception
                                // thrown by the action itself is written to standard error rather
                                // than shown.
                                if (CheckUserCredentials())
                                {
                                    DialogResultTrueAction();
                                }

                            }
                            catch (Exception exception)
                            {
                                Console.Error.WriteLine(exception.Message);
                            }
                        },
                        param => DialogResultTrueAction != null
                        ));
            }
        }

        public ICommand DialogResultFalseCommand
        {
            get
            {
                return _dialogResultFalseCommand
                        ?? (_dialogResultFalseCommand = new RelayCommand(param =>
                        {
                            DialogResultFalseAction();
                        },
                        param => DialogResultFalseAction != null
                        ));
            }
        }

        public ICommand DialogResultNullCommand
        {
            get
            {
                return _dialogResultNullCommand
                        ?? (_dialogResultNullCommand = new RelayCommand(param =>
                        {
                            DialogResultNullAction();
                        },
                        param => DialogResultNullAction != null
                        ));
            }
        }
    }
}
