/*
 * Holds what discovery records of a NAS: the identity fields of IDeviceModel, the URL it is
 * reached at, and a token ID and authorisation code.
 */
using System;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceDiscoveryModel
{
    /// <summary>
    /// A NAS: a device reached at URL.
    /// </summary>
    public interface INASDeviceModel : IDeviceModel
    {
        string WD2goTokenID { get; set; }
        string WD2goTokenAuthCode { get; set; }
        Uri URL { get; set; }
    }

    /// <summary>
    /// Public setters let code fill in the fields that IDeviceModel only reads.
    /// </summary>
    public class DeviceModel : INASDeviceModel
    {
        public string VendorID { get; set; }
        public string ProductID { get; set; }
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceUniqueID { get; set; }
        public string WD2goTokenID { get; set; }
        public string WD2goTokenAuthCode { get; set; }
        public Uri URL { get; set; }
    }
}
