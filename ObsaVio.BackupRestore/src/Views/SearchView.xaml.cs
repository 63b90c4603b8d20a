using System.Windows.Controls;

namespace ObsaVio.BackupRestore.Views
{
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {
        /// <summary>
        /// Loads SearchView.xaml; the view has no content until this runs.
        /// </summary>
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
