/*
 * Holds the choices that the NAS dialog binds to, and closes through the actions that
 * DialogService.Show assigns. Its two commands are built on first read, cached in their fields,
 * and stay disabled while their action is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MVVM;
using WDOrionAPI.Serializable;

namespace ObsaVio.BackupConfig.ViewModels
{
    /// <summary>
    /// Dialog that asks where on a NAS to back up: the public folder, or a share that an admin
    /// user (with their password) creates.
    /// </summary>
    public class NASBackupFolderViewModel : IDialogResult
    {
        protected ICommand _dialogResultTrueCommand;
        protected ICommand _dialogResultFalseCommand;

        public NASBackupFolderViewModel(IEnumerable<User> users)
        {
            Users = users;
            // The first user is picked by default, or null when users is empty; users is kept as
            // given, so a lazy sequence is enumerated anew on each read.
            User = users.FirstOrDefault();
        }

        public IEnumerable<User> Users { get; private set; }
        public User User { get; set; }
        /// <summary>
        /// Filled by NASBackupFolderView on every change of its password box, held as a plain
        /// string.
        /// </summary>
        public string Password { get; set; }
        public bool MakePublicShare { get; set; }
        public string FriendlyName { get; set; }
        /// <summary>
        /// Settable, unlike DeviceAlreadyConfiguredViewModel's fixed key: the caller must set this
        /// locale key before Show, which reads it once when it builds the window.
        /// </summary>
        public string Title { get; set; }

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
