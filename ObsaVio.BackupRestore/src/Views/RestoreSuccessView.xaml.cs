/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaVio.BackupRestore.Views
{
    /// <summary>
    /// Interaction logic for RestoreSuccessView.xaml
    /// </summary>

    public partial class RestoreSuccessView : UserControl
    {
        public RestoreSuccessView()
        {
            this.InitializeComponent();
        }
    }
}
