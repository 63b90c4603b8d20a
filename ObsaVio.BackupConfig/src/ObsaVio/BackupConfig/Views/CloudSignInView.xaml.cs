using System.Windows.Controls;

namespace ObsaVio.BackupConfig.Views
{
    public partial class CloudSignInView : UserControl
    {
        /// <summary>
        /// Only loads the XAML, whose controls bind the view model.
        /// </summary>
        public CloudSignInView()
        {
            InitializeComponent();
        }
    }
}
