using System.Windows.Controls;

namespace ObsaVio.BackupConfig.Views
{
    public partial class DeviceAlreadyConfiguredView : UserControl
    {
        /// <summary>
        /// Only loads the XAML, whose controls bind the view model.
        /// </summary>
        public DeviceAlreadyConfiguredView()
        {
            InitializeComponent();
        }
    }
}
