/*
 * Declares an observable class that adds no members of its own.
 */
using MVVM;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class SetupCompleteCommands : ObservableObject
    {

    }
}
