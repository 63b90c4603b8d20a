using System;
using System.Text.RegularExpressions;

namespace ObsaVio.Backup
{
    public interface IBackupTarget
    {
        string ID { get; set; }
        string Path { get; set; }
        string RootStore { get; set; }
        string DisplayPath { get; set; }
        Regex TransportRootExpression { get; set; }
        DeviceInfo DeviceInfo { get; set; }
    }

    /// <summary>
    /// The device that a plan backs up to, and the backup's folder on it (Path).
    /// </summary>
    [Serializable]
    public class BackupTarget : IBackupTarget
    {
        public string ID { get; set; }
        public string Path { get; set; }
        public string RootStore { get; set; }
        public string DisplayPath { get; set; }
        public Regex TransportRootExpression { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
    }

    [Serializable]
    public class DeviceInfo
    {
        public string VendorID { get; set; }
        public string ProductID { get; set; }
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceUniqueID { get; set; }
        /// <summary>
        /// The device's name, a locale key.
        /// </summary>
        public string Name { get; set; }
        public string Name2 { get; set; }
    }
}
