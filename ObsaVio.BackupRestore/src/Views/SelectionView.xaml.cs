/*
 * Hosts the file and folder lists and hands its refresh routine to the view model's static Refresh
 * callback, so view-model code can make both lists re-read their items.
 */
using System.Windows.Controls;
using ObsaVio.BackupRestore.ViewModels;

namespace ObsaVio.BackupRestore.Views
{
    /// <summary>
    /// Interaction logic for SelectionView.xaml
    /// </summary>
    public partial class SelectionView : UserControl
    {
        public SelectionView()
        {
            InitializeComponent();

            // Because the callback is static, each new view replaces it, so only the latest one
            // gets refreshed.
            RestoreViewModel.Refresh = new System.Action(this.Refresh);
        } 

        private void Refresh()
        {
            // Invoke runs on the UI thread and blocks the caller until both lists refresh.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new System.Action(
            () =>
            {
                this.PART_Files.Items.Refresh();
                this.PART_Folders.Items.Refresh();
            }));
        }
    }
}
