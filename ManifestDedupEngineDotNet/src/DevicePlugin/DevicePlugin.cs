using System;

namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// A device as discovery finds it.
    /// </summary>
    public interface IDeviceModel
    {
        string VendorID { get; }
        string ProductID { get; }
        string DeviceName { get; }
        string SerialNumber { get; }
        string DeviceUniqueID { get; }
    }

    /// <summary>
    /// How a plug-in shows a device: its name lines (locale keys) and its picture.
    /// </summary>
    public interface IDeviceViewModel
    {
        IDeviceModel DeviceModel { get; set; }
        string DeviceUniqueID { get; }
        string DeviceName { get; }
        string DeviceNameLine1 { get; }
        string DeviceNameLine2 { get; }
        Uri DeviceImageFrontFacing { get; }
    }

    /// <summary>
    /// A plug-in's export for one device kind, chosen by its VID and PID metadata.
    /// </summary>
    public interface IDeviceViewModelFactory
    {
        IDeviceViewModel CreateDeviceViewModel(IDeviceModel model);
    }

    /// <summary>
    /// A cloud storage service that a plug-in offers.
    /// </summary>
    public interface ICloudDeviceViewModel : IDeviceViewModel
    {
        ISignInViewModel SignInViewModel { get; }
        string TransportRootExpression { get; }
    }

    /// <summary>
    /// A plug-in's sign-in; it calls OkayAction once signed in, CancelAction when cancelled.
    /// </summary>
    public interface ISignInViewModel
    {
        string CredentialsPath { get; set; }
        void InitSession(string transportPluginsPath, bool Login);
        Action OkayAction { get; set; }
        Action CancelAction { get; set; }
    }
}
