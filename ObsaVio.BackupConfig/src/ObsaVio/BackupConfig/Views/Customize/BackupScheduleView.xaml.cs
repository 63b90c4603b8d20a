using System.Windows.Controls;

namespace ObsaVio.BackupConfig.Views.Customize
{
    public partial class BackupScheduleView : UserControl
    {
        /// <summary>
        /// Only loads the XAML, whose controls bind the view model.
        /// </summary>
        public BackupScheduleView()
        {
            InitializeComponent();
        }
    }
}
