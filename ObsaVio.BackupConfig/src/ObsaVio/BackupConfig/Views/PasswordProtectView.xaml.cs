using System.Windows;
using System.Windows.Controls;
using ObsaVio.BackupConfig.ViewModels;

namespace ObsaVio.BackupConfig.Views
{
    public partial class PasswordProtectView : UserControl
    {
        public PasswordProtectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox.Password does not bind, so both boxes hand their text to the view model here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var vm = (PasswordProtectViewModel)DataContext;
            vm.Password = PART_Password.Password;
            vm.PasswordVerify = PART_PasswordVerify.Password;
        }
    }
}
