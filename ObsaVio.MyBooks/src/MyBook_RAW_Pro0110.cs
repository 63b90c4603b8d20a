/*
 * Exports two MEF factories under VID "1058" for PID strings 0110 and 0111. Each wraps the given
 * model in a new ViewModel with the GENERIC_DEVICE_MYBOOK_PRO key, the MyBook_Pro_144x144.png pack
 * URI and null.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) Pro */
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "0110")]
    [ExportMetadata("VID", "1058")]
    public class PID_0110 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            // The leading zero is part of the metadata string, so "0110" and "110" are different
            // values to anything that reads it.
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_PRO", UriExtension.ImageResource("MyBook_Pro_144x144.png"), null);
        }
    }
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "0111")]
    [ExportMetadata("VID", "1058")]
    public class PID_0111 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_PRO", UriExtension.ImageResource("MyBook_Pro_144x144.png"), null);
        }
    }
}
