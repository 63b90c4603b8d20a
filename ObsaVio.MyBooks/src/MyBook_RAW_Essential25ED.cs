/*
 * Exports six MEF factories under VID "1058" for the consecutive PID strings 25ED through 25F2.
 * Each returns a new ViewModel from the given model with the GENERIC_DEVICE_MYBOOK_ESSENTIAL key
 * but the MB_NightHawk_144x144.png picture. These devices therefore share the text key of the
 * other Essential factories while getting a different image. No factory keeps state, so calls are
 * independent.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
        /* MyBook(RAW) Essential25ED*/
        [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
        [ExportMetadata("PID", "25ED")]
        [ExportMetadata("VID", "1058")]
        public class PID_25ED : IDeviceViewModelFactory
        {
            /// <summary>
            /// The model is passed unchanged to the ViewModel constructor along with the fixed key.
            /// No branch depends on the device, so every call returns the same key and picture.
            /// </summary>
            public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
            {
                return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MB_NightHawk_144x144.png"), null);
            }
        }

        [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
        [ExportMetadata("PID", "25EE")]
        [ExportMetadata("VID", "1058")]
        public class PID_25EE : IDeviceViewModelFactory
        {
            public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
            {
                return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MB_NightHawk_144x144.png"), null);
            }
        }

        [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
        [ExportMetadata("PID", "25EF")]
        [ExportMetadata("VID", "1058")]
        public class PID_25EF : IDeviceViewModelFactory
        {
            public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
            {
                return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MB_NightHawk_144x144.png"), null);
            }
        }
        /// <summary>
        /// The PIDs here run up to 25F2 and stop before 25F6, where the Duo factories begin. Each
        /// of these strings appears on exactly one exported class in the document.
        /// </summary>
        [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
        [ExportMetadata("PID", "25F0")]
        [ExportMetadata("VID", "1058")]
        public class PID_25F0 : IDeviceViewModelFactory
        {
            public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
            {
                return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MB_NightHawk_144x144.png"), null);
            }
        }

        [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
        [ExportMetadata("PID", "25F1")]
        [ExportMetadata("VID", "1058")]
        public class PID_25F1 : IDeviceViewModelFactory
        {
            public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
            {
                return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MB_NightHawk_144x144.png"), null);
            }
        }

        [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
        [ExportMetadata("PID", "25F2")]
        [ExportMetadata("VID", "1058")]
        public class PID_25F2 : IDeviceViewModelFactory
        {
            public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
            {
                return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MB_NightHawk_144x144.png"), null);
            }
        }


    
}
