/*
 * Opens view models in WPF windows and shows localized message boxes. Show builds the view from
 * the view model's type name, points the IDialogResult actions at a local result and the window,
 * then blocks until the window closes and returns that result. ShowWarning builds its own
 * two-button window so that both captions come from locale keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WDLocale;

namespace MVVM.Services
{
    /// <summary>
    /// Shows view models in WPF windows, and message boxes.
    /// </summary>
    public static class DialogService
    {
        /// <summary>
        /// Shows the view model's view (by convention, ...ViewModels.XViewModel has the view
        /// ...Views.XView) in a window titled by its Title key, and returns, once the window is
        /// closed, the result that the view model's IDialogResult actions closed it with.
        /// </summary>
        public static bool? Show(object viewModel, bool isModal = true, double width = double.NaN, double height = double.NaN, double minWidth = 0, double minHeight = 0)
        {
            // Stays null unless an action changes it, so closing the window from its title bar, or
            // showing a view model without IDialogResult, yields null.
            bool? result = null;
            var title = viewModel.GetType().GetProperty("Title");
            // With no width the window fits its content both ways; with a width but no height, say
            // 500 and NaN, only the height follows the content; with both given, the size is
            // fixed.
            var window = new Window
            {
                Content = CreateView(viewModel),
                Title = LocaleMgr.Instance.LookupString(title == null ? null : title.GetValue(viewModel) as string),
                Width = width,
                Height = height,
                MinWidth = minWidth,
                MinHeight = minHeight,
                SizeToContent = double.IsNaN(width) ? SizeToContent.WidthAndHeight : double.IsNaN(height) ? SizeToContent.Height : SizeToContent.Manual,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            var dialog = viewModel as IDialogResult;
            if (dialog != null)
            {
                dialog.DialogResultTrueAction = () => { result = true; window.Close(); };
                dialog.DialogResultFalseAction = () => { result = false; window.Close(); };
                dialog.DialogResultNullAction = () => { result = null; window.Close(); };
            }
            if (isModal)
            {
                window.ShowDialog();
            }
            else
            {
                // A nested dispatcher frame keeps Show from returning until the window closes, as
                // ShowDialog does, while other windows stay usable; the Closed handler ends the
                // frame so PushFrame returns.
                var frame = new DispatcherFrame();
                window.Closed += (sender, e) => frame.Continue = false;
                window.Show();
                Dispatcher.PushFrame(frame);
            }
            return result;
        }

        private static object CreateView(object viewModel)
        {
            // Every ".ViewModels." segment is replaced and the trailing "Model" cut, so
            // ObsaVio.BackupConfig.ViewModels.NASBackupFolderViewModel becomes
            // ObsaVio.BackupConfig.Views.NASBackupFolderView.
            var name = viewModel.GetType().FullName.Replace(".ViewModels.", ".Views.");
            if (name.EndsWith("ViewModel"))
            {
                name = name.Substring(0, name.Length - "Model".Length);
            }
            // The view is looked up only in the view model's own assembly; when none matches, the
            // view model itself becomes the window's content.
            var type = viewModel.GetType().Assembly.GetType(name);
            if (type == null)
            {
                return viewModel;
            }
            var view = (FrameworkElement)Activator.CreateInstance(type);
            view.DataContext = viewModel;
            return view;
        }

        public static void ShowError(string key)
        {
            MessageBox.Show(LocaleMgr.Instance.LookupString(key), LocaleMgr.Instance.LookupString("MAIN_win"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Asks with the message, and buttons named by okKey and cancelKey; true for OK.
        /// </summary>
        public static bool? ShowWarning(string message, string okKey, string cancelKey, string titleKey)
        {
            // Unlike the other arguments, message is shown as given, not looked up as a locale
            // key.
            var window = new Window
            {
                Title = LocaleMgr.Instance.LookupString(titleKey),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            var ok = new Button { Content = LocaleMgr.Instance.LookupString(okKey), IsDefault = true, MinWidth = 80, Margin = new Thickness(4) };
            var cancel = new Button { Content = LocaleMgr.Instance.LookupString(cancelKey), IsCancel = true, MinWidth = 80, Margin = new Thickness(4) };
            // Only OK sets DialogResult; Cancel, being IsCancel, closes the window through WPF's
            // own cancel handling, so true means OK was clicked.
            ok.Click += (sender, e) => window.DialogResult = true;
            window.Content = new StackPanel
            {
                Margin = new Thickness(12),
                Children =
                {
                    new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 },
                    new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } }
                }
            };
            return window.ShowDialog();
        }
    }
}
