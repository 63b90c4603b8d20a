using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObsaVio.BackupConfig.ViewModels.Customize;

namespace ObsaVio.BackupConfig.Views.Customize
{
    public partial class BackupCustomizationView : UserControl
    {
        // The trees and file lists shown now; they sit in DataTemplates, so they add themselves.
        private readonly HashSet<ItemsControl> lists = new HashSet<ItemsControl>();

        public BackupCustomizationView()
        {
            InitializeComponent();

            // Overwrites any earlier delegate, so only the latest view refreshes.
            FilesViewModel.Refresh = new Action(this.Refresh);
        }

        private void OnListLoaded(object sender, RoutedEventArgs e)
        {
            lists.Add((ItemsControl)sender);
        }

        private void OnListUnloaded(object sender, RoutedEventArgs e)
        {
            lists.Remove((ItemsControl)sender);
        }

        /// <summary>
        /// A tick changes the plan behind every node and row, so all of them read their state again.
        /// Deferred until the clicked check box has finished its own update; a copy of the set is
        /// walked, since a refreshed tree can unload the file list beside it.
        /// </summary>
        private void Refresh()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (ItemsControl list in new List<ItemsControl>(lists))
                {
                    list.Items.Refresh();
                }
            }));
        }
    }
}
