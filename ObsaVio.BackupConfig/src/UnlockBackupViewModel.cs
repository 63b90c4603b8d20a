/*
 * Supplies display text for an unlock-backup dialog: a fixed placeholder password hint and a title
 * fetched from the locale manager.
 */
using MVVM;
using WDLocale;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class UnlockBackupViewModel : ObservableObject
    {
        public UnlockBackupViewModel()
        {
        }

        public string PasswordHint
        {
            get { return "Password hint goes here"; }
        }

        public string Title
        {
            get { return LocaleMgr.Instance.LookupString("RESTORE_FILES", "WDBackup"); }
        }
    }
}
