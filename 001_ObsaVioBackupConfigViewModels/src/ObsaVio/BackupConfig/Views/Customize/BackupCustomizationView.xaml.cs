using System.Windows.Controls;

namespace ObsaVio.BackupConfig.Views.Customize
{
    public partial class BackupCustomizationView : UserControl
    {
        /// <summary>
        /// Only loads the XAML, whose controls bind the view model.
        /// </summary>
        public BackupCustomizationView()
        {
            InitializeComponent();
        }
    }
}
