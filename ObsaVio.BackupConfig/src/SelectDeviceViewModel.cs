namespace ObsaVio.BackupConfig.ViewModels
{
    /// <summary>
    /// The wizard's device page: whether the installer started the wizard.
    /// </summary>
    public class SelectDeviceViewModel
    {
        internal static bool _isCalledFromInstaller;

        public SelectDeviceViewModel(bool isCalledFromInstaller)
        {
            _isCalledFromInstaller = isCalledFromInstaller;
        }
    }
}
