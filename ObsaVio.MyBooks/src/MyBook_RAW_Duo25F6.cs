/*
 * Exports MEF factories for PID strings "25F6" and "25F7" under VID "1058". Both return a new
 * ViewModel built from the passed model, the GENERIC_DEVICE_MYBOOK_DUO key, a pack URI for
 * MyBook_Duo_144x144.png and null.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) Duo25F6 */
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25F6")]
    [ExportMetadata("VID", "1058")]
    public class PID_25F6 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_DUO", UriExtension.ImageResource("MyBook_Duo_144x144.png"), null);
        }

    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25F7")]
    [ExportMetadata("VID", "1058")]
    public class PID_25F7 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_DUO", UriExtension.ImageResource("MyBook_Duo_144x144.png"), null);
        }
    }

}
