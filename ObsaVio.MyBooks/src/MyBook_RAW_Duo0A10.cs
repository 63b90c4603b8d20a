/*
 * Exports two MEF factories, for PID strings "0A10" and "0A12" under VID "1058". Each wraps the
 * given model in a new ViewModel with the GENERIC_DEVICE_MYBOOK_DUO key and the MB_Duo_144x144.png
 * picture.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) Duo */
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "0A10")]
    [ExportMetadata("VID", "1058")]
    public class PID_0A10 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            // This file uses MB_Duo_144x144.png, while the Duo factories for 25F6 and 25F7 ask for
            // MyBook_Duo_144x144.png, so the two pairs point at different resource files.
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_DUO", UriExtension.ImageResource("MB_Duo_144x144.png"), null);
        }

    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "0A12")]
    [ExportMetadata("VID", "1058")]
    public class PID_0A12 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_DUO", UriExtension.ImageResource("MB_Duo_144x144.png"), null);
        }
    }

}
