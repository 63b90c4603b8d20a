/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaVio.BackupRestore.Views
{
    /// <summary>
    /// Interaction logic for ErrorsRestoreDetails.xaml
    /// </summary>

    public partial class ErrorsRestoreDetails : UserControl
    {
        public ErrorsRestoreDetails()
        {
            this.InitializeComponent();
        }
    }
}
