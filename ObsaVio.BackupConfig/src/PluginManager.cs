using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using ObsaVio.DevicePlugin;

namespace ObsaVio.BackupConfig
{
    /// <summary>
    /// The plug-ins in the folder Plugins under the application folder, and the credentials
    /// service that they share.
    /// </summary>
    public static class PluginManager
    {
        private static readonly Lazy<IEnumerable<IDeviceViewModel>> cloudDeviceViewModels = new Lazy<IEnumerable<IDeviceViewModel>>(() =>
        {
            var container = new CompositionContainer(new DirectoryCatalog(PluginsPath));
            return container.GetExportedValues<IDeviceViewModel>("CloudDeviceViewModel").ToList();
        });

        static PluginManager()
        {
            CredentialsService = new CredentialsService();
        }

        public static CredentialsService CredentialsService { get; private set; }

        internal static string PluginsPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins"); }
        }

        /// <summary>
        /// The cloud storage services that the plug-ins export as "CloudDeviceViewModel".
        /// </summary>
        public static IEnumerable<IDeviceViewModel> CloudDeviceViewModels
        {
            get { return cloudDeviceViewModels.Value; }
        }
    }
}
