using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;

namespace ObsaVio.BackupConfig.Models
{
    /// <summary>
    /// The wizard's model: the plan that it configures, a new one at first.
    /// </summary>
    public class ConfigModel
    {
        public ConfigModel()
        {
            BackupPlan = new BackupPlan();
        }

        public IBackupPlan BackupPlan { get; set; }

        public void SaveBackupPlan()
        {
            BackupPlanService.SaveBackupPlan(BackupPlan);
        }
    }
}
