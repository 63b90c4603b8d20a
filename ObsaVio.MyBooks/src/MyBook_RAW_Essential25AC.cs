/*
 * Exports two MEF factories under VID "1058". PID 25AC yields a ViewModel with the
 * GENERIC_DEVICE_MYBOOK_ESSENTIAL key and MyBook_144x144.png, while PID 25AD yields one with the
 * GENERIC_DEVICE_MYBOOK_THUNDERBOLT key and MB_Thunderbolt_144x144.png. Both use the passed model
 * and a null last argument.
 */
using ObsaVio.DevicePlugin;
using System.ComponentModel.Composition;
using ObsaVio.MyBooks;

namespace ObsaVio.MyBooks
{
    /* MyBook(RAW) Essential*/
    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25AC")]
    [ExportMetadata("VID", "1058")]
    public class PID_25AC : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
            return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_ESSENTIAL", UriExtension.ImageResource("MyBook_144x144.png"), null);
        }
    }

    [Export("DeviceViewModelFactory", typeof(ObsaVio.DevicePlugin.IDeviceViewModelFactory))]
    [ExportMetadata("PID", "25AD")]
    [ExportMetadata("VID", "1058")]
    public class PID_25AD : IDeviceViewModelFactory
    {
        public ObsaVio.DevicePlugin.IDeviceViewModel CreateDeviceViewModel(ObsaVio.DevicePlugin.IDeviceModel model)
        {
                // This is the only factory in the document that uses the THUNDERBOLT key and
                // picture.
                return new ViewModel(model, "GENERIC_DEVICE_MYBOOK_THUNDERBOLT", UriExtension.ImageResource("MB_Thunderbolt_144x144.png"), null);
            }
      }
}
