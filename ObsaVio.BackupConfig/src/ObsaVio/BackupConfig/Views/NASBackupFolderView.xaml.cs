using System.Windows;
using System.Windows.Controls;
using ObsaVio.BackupConfig.ViewModels;

namespace ObsaVio.BackupConfig.Views
{
    public partial class NASBackupFolderView : UserControl
    {
        public NASBackupFolderView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox.Password does not bind, so the box hands its text to the view model here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((NASBackupFolderViewModel)DataContext).Password = PART_Password.Password;
        }
    }
}
