using System.Windows.Controls;

namespace ObsaVio.BackupRestore.Views
{
	/// <summary>
	/// Interaction logic for RestoreProgressView.xaml
	/// </summary>
    public partial class RestoreProgressView : UserControl
	{
        public RestoreProgressView()
		{
			// Only loads the XAML, which declares the named PART_ buttons.
			this.InitializeComponent();
		}
	}
}
