using System.Windows;
using System.Windows.Controls;
using ObsaVio.BackupConfig.ViewModels;

namespace ObsaVio.BackupConfig.Views
{
    public partial class NASUserCredentialsView : UserControl
    {
        public NASUserCredentialsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox.Password does not bind, so the box hands its text to the view model here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((NASUserCredentialsViewModel)DataContext).Password = PART_Password.Password;
        }

        /// <summary>
        /// Picking another user clears the view model's password, so the box is emptied too.
        /// </summary>
        private void OnUserChanged(object sender, SelectionChangedEventArgs e)
        {
            PART_Password.Clear();
        }
    }
}
