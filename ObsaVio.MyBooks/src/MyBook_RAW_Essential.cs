/*
 * Exports eight MEF factories for VID "1058" and the PID strings 1220, 1222, 1224, 1230, 1232,
 * 1234, 1235 and 1236. Each returns a fresh ViewModel from the model it is given, the
 * GENERIC_DEVICE_MYBOOK_ESSENTIAL key, the MyBook_144x144.png pack URI and null, so the eight
 * differ only in their PID metadata and class name. None keeps state, so creating view models for
 * several devices in any order gives independent results.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) Essential*/
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1220")]
    [ExportMetadata("VID", "1058")]
    public class PID_1220 : IDeviceViewModelFactory
    {
        /// <summary>
        /// The method does not inspect the model. Every call gets the same key and picture, and
        /// only the model argument differs between the view models it returns.
        /// </summary>
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    /// <summary>
    /// Each PID has its own exported class here. Adding a device means copying a whole class with a
    /// new class name and a new PID string, keeping the contract name, contract type and VID the
    /// same.
    /// </summary>
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1222")]
    [ExportMetadata("VID", "1058")]
    public class PID_1222 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1224")]
    [ExportMetadata("VID", "1058")]
    public class PID_1224 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }
    /// <summary>
    /// The list is not a range: after 1224 the next string is 1230, so values in between get no
    /// export from this file.
    /// </summary>
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1230")]
    [ExportMetadata("VID", "1058")]
    public class PID_1230 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1232")]
    [ExportMetadata("VID", "1058")]
    public class PID_1232 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"),null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1234")]
    [ExportMetadata("VID", "1058")]
    public class PID_1234 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1235")]
    [ExportMetadata("VID", "1058")]
    public class PID_1235 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"),null);
        }
    }
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "1236")]
    [ExportMetadata("VID", "1058")]
    public class PID_1236 : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }
}
