/*
 * Exports four MEF factories under VID "1058" for PID strings 25FB, 25FD, 263C and 263D. All four
 * build a new ViewModel from the passed model with the GENERIC_DEVICE_easystore key and the
 * easystore_encore_144x144.png picture, passing null last. The lower-case "easystore" in this key
 * differs from the upper-case MYBOOK keys.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;
namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) easystore */
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25FB")]
    [ExportMetadata("VID", "1058")]
    public class PID_25FB : IDeviceViewModelFactory
    {
        /// <summary>
        /// The key and the file name are exact text written out in each call. If either is renamed,
        /// all four calls here must change together, since no shared constant ties them.
        /// </summary>
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_easystore", UriExtension.ImageResource("easystore_encore_144x144.png"), null);
        }
    }
    /* MyBook(RAW) easystore */
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25FD")]
    [ExportMetadata("VID", "1058")]
    public class PID_25FD : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_easystore", UriExtension.ImageResource("easystore_encore_144x144.png"), null);
        }
    }

    /// <summary>
    /// 263C and 263D sit outside the 25xx run of the other two PIDs yet return the same key and
    /// picture. This file groups its factories by what they return, not by PID value.
    /// </summary>
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "263C")]
    [ExportMetadata("VID", "1058")]
    public class PID_263C : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_easystore", UriExtension.ImageResource("easystore_encore_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "263D")]
    [ExportMetadata("VID", "1058")]
    public class PID_263D : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_easystore", UriExtension.ImageResource("easystore_encore_144x144.png"), null);
        }
    }

    
}
