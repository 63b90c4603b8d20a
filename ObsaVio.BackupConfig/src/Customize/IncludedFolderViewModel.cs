/*
 * Wraps one included path as a value set once by the constructor.
 */
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class IncludedFolderViewModel : 
        IIncludedFolderViewModel
    {
        public IncludedFolderViewModel(string path)
        {
            Path = path;
        }

        public string Path
        {
            get; private set;
        }
    }
}
