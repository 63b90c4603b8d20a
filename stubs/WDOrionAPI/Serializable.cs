// Stand-in for the WDOrionAPI library's data types: the members that the NAS's callers use.
using System.Collections.Generic;

namespace WDOrionAPI.Serializable
{
    public class User
    {
        public string UserName { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// Whether the user has a password.
        /// </summary>
        public bool IsPassword { get; set; }
    }

    public class Share
    {
        public string ShareName { get; set; }
        /// <summary>
        /// Set for a USB drive plugged into the NAS.
        /// </summary>
        public string USBHandle { get; set; }
        public bool PublicAccess { get; set; }
        /// <summary>
        /// Who may use the share; null lets every user.
        /// </summary>
        public IEnumerable<ShareAccess> ShareAccesses { get; set; }
    }

    public class ShareAccess
    {
        public string UserName { get; set; }
        public string Access { get; set; }
    }

    public class MetaDirectoryInfo
    {
        public string Path { get; set; }
    }

    public class DeviceUserDac
    {
        public string Dac { get; set; }
    }

    public class DeviceUser
    {
        public string DeviceUserId { get; set; }
        public string DeviceUserAuth { get; set; }
    }
}
