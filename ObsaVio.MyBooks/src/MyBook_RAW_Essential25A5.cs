/*
 * Exports three MEF factories under VID "1058" for PID strings 25A5, 25A6 and 25A7. Each returns a
 * new ViewModel from the given model with the GENERIC_DEVICE_MYBOOK_ESSENTIAL key, the
 * MyBook_144x144.png pack URI and null.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) Essential25A5*/
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25A5")]
    [ExportMetadata("VID", "1058")]
    public class PID_25A5 : IDeviceViewModelFactory
    {
        /// <summary>
        /// Nothing is cached between calls. Asking the same factory twice for one model yields two
        /// separate ViewModel objects, so any reuse has to happen in the caller.
        /// </summary>
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25A6")]
    [ExportMetadata("VID", "1058")]
    public class PID_25A6 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25A7")]
    [ExportMetadata("VID", "1058")]
    public class PID_25A7 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }
}
