/*
 * Registers four MEF-exported factories, each tagged with VID "1058" and one PID string, that wrap
 * a device model in a new ViewModel with a fixed text key and the MyBook_144x144.png picture. The
 * factories share no state and build a fresh ViewModel on every call, so the order of calls does
 * not matter.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /// <summary>
    /// MEF pairs this export with an import only when both the contract name and the contract type
    /// match. The PID and VID values are stored as plain strings, so anything reading the metadata
    /// gets the text "1110", not a number.
    /// </summary>
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1110")]
    [ExportMetadata("VID", "1058")]
    public class PID_1110 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1111")]
    [ExportMetadata("VID", "1058")]
    public class PID_1111 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            // PIDs 1111 and 1112 each get their own key (ELITE and STUDIO_LX), while 1110 and 111A
            // share the ESSENTIAL key.
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ELITE", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1112")]
    [ExportMetadata("VID", "1058")]
    public class PID_1112 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_STUDIO_LX", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "111A")]
    [ExportMetadata("VID", "1058")]
    public class PID_111A : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }
}
