using System.Windows.Controls;

namespace ObsaVio.BackupRestore.Views
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        public ProgressView()
        {
            // Only loads the XAML layout. It adds no behaviour of its own.
            InitializeComponent();
        }
    }
}
