/*
 * Bundles the commands for a device selection step. Next runs the given action and is enabled by
 * the given predicate, while BackCommand is created only when a back action is supplied and
 * otherwise stays null.
 */
using System;
using System.Windows.Input;
using MVVM;

namespace ObsaVio.BackupConfig.ViewModels
{
    public class SelectDeviceCommands : ObservableObject
    {
        public SelectDeviceCommands(Action next, Predicate<object> nextEnabled, Action back = null)
        {
            NextCommand = new RelayCommand((param) => { next(); }, nextEnabled);
            if (back != null)
            {
                BackCommand = new RelayCommand((param) => { back(); });
            }
        }

        public ICommand NextCommand { get; private set; }
        public ICommand BackCommand { get; private set; }
    }
}
