using System.Windows.Controls;

namespace ObsaVio.BackupRestore.Views
{
    /// <summary>
    /// Interaction logic for RestoreView.xaml
    /// </summary>
    public partial class RestoreView : UserControl
    {
        public RestoreView()
        {
            // Only loads the XAML layout. It adds no behaviour of its own.
            InitializeComponent();
        }
    }
}
