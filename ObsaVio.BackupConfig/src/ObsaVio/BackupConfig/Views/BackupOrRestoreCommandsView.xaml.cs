/*
 * Code-behind whose constructor loads the control's XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ObsaVio.BackupConfig.Views
{
    public partial class BackupOrRestoreCommandsView : UserControl
    {
        public BackupOrRestoreCommandsView()
        {
            InitializeComponent();
        }
    }
}
