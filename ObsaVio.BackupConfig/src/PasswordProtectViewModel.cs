/*
 * Backs a dialog that sets or removes a password on a backup plan. It edits the plan returned by
 * BackupPlanService.Clone, exposed as Plan, rather than the one passed in, and the caller can read
 * Plan after DialogResultTrueAction runs. Setting a password stores a salted PBKDF2 hash and the
 * hint in the plan, removing clears both, and cancelling only calls DialogResultFalseAction. The
 * two password fields must match before the set command is enabled.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using ObsaVio.Backup.BackupServices;
using ObsaVio.Backup;
using System.Windows.Input;
using MVVM;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class PasswordProtectViewModel : ObservableObject, IDialogResult
    {
        public readonly IBackupPlan Plan;
        protected string _password;
        protected string _passwordVerify;
        protected ICommand _setPasswordCommand;
        protected ICommand _removePasswordCommand;
        protected ICommand _cancelCommand;
        protected string _hint = string.Empty;

        public PasswordProtectViewModel(IBackupPlan plan)
        {
            // Hint starts from the plan's stored hint so it can be edited and written back when a
            // password is set.
            Plan = BackupPlanService.Clone(plan);
            Hint = Plan.PasswordHint;
        }

        public string Title
        {
            get
            {
                return "PASSWORD_PROTECT_DATA_hdr";
            }
        }

        public bool IsInvalidPassword
        {
            get
            {
                // Ordinal comparison: two nulls count as matching, and any difference in case
                // counts as a mismatch.
                return !string.Equals(Password, PasswordVerify);
            }
        }

        public string Hint
        {
            get
            {
                return _hint;
            }
            set
            {
                _hint = value;
                NotifyPropertyChanged(() => Hint);
            }
        }

        public bool HasPassword
        {
            get
            {
                // True while the plan holds a hash; after RemovePasswordCommand sets it to null
                // this becomes false.
                return !string.IsNullOrEmpty(Plan.EncryptHash);
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                NotifyPropertyChanged(() => Password);
                NotifyPropertyChanged(() => IsInvalidPassword);
                // Asks CommandManager to re-query CanExecute, since SetPasswordCommand's
                // availability depends on both password fields.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public string PasswordVerify
        {
            get
            {
                return _passwordVerify;
            }
            set
            {
                _passwordVerify = value;
                NotifyPropertyChanged(() => PasswordVerify);
                NotifyPropertyChanged(() => IsInvalidPassword);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public Action DialogResultTrueAction{get; set;}
        public Action DialogResultFalseAction{get; set;}
        public Action DialogResultNullAction{get; set;}

        public ICommand SetPasswordCommand
        {
            get
            {
                // Enabled only when a true action is set, Password is non-null and PasswordVerify
                // matches it; an empty Password with an empty PasswordVerify passes this check.
                return _setPasswordCommand ?? (_setPasswordCommand = new RelayCommand(param =>
                {
                    // PBKDF2 over a random salt; the plan's hash is the salt's hex followed by
                    // the derived key's.
                    using (var hasher = new Rfc2898DeriveBytes(Password, 16, 100000, HashAlgorithmName.SHA256))
                    {
                        // A 16-byte salt plus a 32-byte key gives 48 bytes, which become 96 hex
                        // characters once the dashes from BitConverter are removed: the first 32
                        // hold the salt and the last 64 the key.
                        byte[] hashedBytes = hasher.Salt.Concat(hasher.GetBytes(32)).ToArray();

                        // initialize the plan's hash with this;
                        Plan.EncryptHash = BitConverter.ToString(hashedBytes).Replace("-", string.Empty);
                    }
                    Plan.PasswordHint = Hint;

                    DialogResultTrueAction();
                },
                param => DialogResultTrueAction != null && !IsInvalidPassword && Password != null));
            }
        }

        public ICommand RemovePasswordCommand
        {
            get
            {
                return _removePasswordCommand ?? (_removePasswordCommand = new RelayCommand(param =>
                {
                    // Hash and hint are cleared together, while this view model's Hint property
                    // keeps its value.
                    Plan.EncryptHash = Plan.PasswordHint = null;
                    DialogResultTrueAction();
                },
                param => DialogResultTrueAction != null));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(param =>
                {
                    DialogResultFalseAction();
                },
                param => DialogResultFalseAction != null));
            }
        }
    }
}
