/*
 * Exports six MEF factories under VID "1058" for the consecutive PID strings 25DA through 25DF,
 * and all six give the same result. Each returns a new ViewModel built from the incoming model,
 * the GENERIC_DEVICE_MYBOOK_ESSENTIAL key, the MyBook_144x144.png pack URI and a null last
 * argument. None of the classes has fields, so an instance can be reused for any number of calls
 * without carrying data from one call to the next.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) */
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25DA")]
    [ExportMetadata("VID", "1058")]
    public class PID_25DA : IDeviceViewModelFactory
    {
        /// <summary>
        /// The model goes to the ViewModel exactly as received. Nothing here checks it for null, so
        /// the ViewModel constructor decides what a null model does.
        /// </summary>
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"),null);
        }
    }

    /// <summary>
    /// Class names follow the PID, and all these classes share one namespace, so a second class
    /// with the same name would not compile. Duplicate PID metadata values are not checked here.
    /// </summary>
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25DB")]
    [ExportMetadata("VID", "1058")]
    public class PID_25DB : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"),null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25DC")]
    [ExportMetadata("VID", "1058")]
    public class PID_25DC : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"),null);
        }
    }
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25DD")]
    [ExportMetadata("VID", "1058")]
    public class PID_25DD : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"),null);
        }
    }
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25DE")]
    [ExportMetadata("VID", "1058")]
    public class PID_25DE : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"),null);
        }
    }
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25DF")]
    [ExportMetadata("VID", "1058")]
    public class PID_25DF : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }
    

}
