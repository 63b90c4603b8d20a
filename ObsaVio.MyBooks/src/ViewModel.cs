/*
 * Pairs a device model with the display data the plug-in supplies. The two name lines and the
 * picture are fixed at construction, while the ID and name are read through from DeviceModel on
 * each access.
 */
using System;
using ObsaVio.DevicePlugin;

namespace ObsaVio.MyBooks
{
    /// <summary>
    /// How the plug-in shows a device: the name lines are locale keys, the picture a pack URI.
    /// </summary>
    public class ViewModel : IDeviceViewModel
    {
        public ViewModel(IDeviceModel model, string deviceNameLine1, Uri deviceImageFrontFacing, string deviceNameLine2)
        {
            DeviceModel = model;
            DeviceNameLine1 = deviceNameLine1;
            DeviceImageFrontFacing = deviceImageFrontFacing;
            DeviceNameLine2 = deviceNameLine2;
        }

        public IDeviceModel DeviceModel { get; set; }

        public string DeviceUniqueID
        {
            // DeviceModel is settable and may be null, and then this yields null instead of
            // throwing.
            get { return DeviceModel == null ? null : DeviceModel.DeviceUniqueID; }
        }

        public string DeviceName
        {
            get { return DeviceModel == null ? null : DeviceModel.DeviceName; }
        }

        public string DeviceNameLine1 { get; private set; }
        public string DeviceNameLine2 { get; private set; }
        public Uri DeviceImageFrontFacing { get; private set; }
    }
}
