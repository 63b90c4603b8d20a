// Stand-in for the WDOrionAPI library, the client of a NAS. A NAS is a device, so it is not
// rebuilt: the NAS at a URL is a folder under the transport root (WDTRANSPORT_ROOT), NAS/<host>_<port>,
// that holds the file "users" (a line a user: name, password, and "admin" for an admin), the
// shares as folders, and the files "dacs" and "deviceusers" that device user activation writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WDOrionAPI.Serializable;
using WDTransport.Extensions;
using WDTransport.Factories;

namespace WDOrionAPI
{
    public class Orion : IDisposable
    {
        private readonly string folder;

        public Orion(Uri baseUrl)
        {
            folder = Path.Combine(NasRoot, baseUrl.Host + "_" + baseUrl.Port);
        }

        /// <summary>
        /// A client that signs in as the device user whose ID and auth code are the token pair.
        /// </summary>
        public static Orion CreateInstanceById(string productId, Uri url, string token, string tokenAuth, int timeout)
        {
            return new Orion(url) { DeviceUserID = token, DeviceUserAuthCode = tokenAuth };
        }

        internal static string NasRoot
        {
            get { return Path.Combine(SessionFactory.Root, "NAS"); }
        }

        public string DeviceUserID { get; set; }
        public string DeviceUserAuthCode { get; set; }

        /// <summary>
        /// Signs in as a user of the NAS; a wrong name or password throws InvalidUserException.
        /// </summary>
        public void LocalLogin(string userName, string password)
        {
            if (!Lines(folder, "users").Any(x => x[0] == userName && x[1] == (password ?? string.Empty)))
            {
                throw new InvalidUserException("Invalid user name or password");
            }
        }

        /// <summary>
        /// Signs in as the device user; an unknown one throws AccessDeniedException.
        /// </summary>
        public void Login()
        {
            if (!Lines(folder, "deviceusers").Any(x => x[0] == DeviceUserID && x[1] == DeviceUserAuthCode))
            {
                throw new AccessDeniedException("Unknown device user");
            }
        }

        public IEnumerable<User> GetUsers()
        {
            return Lines(folder, "users").Select(x => new User { UserName = x[0], IsPassword = x[1].Length > 0, IsAdmin = x[2] == "admin" }).ToList();
        }

        public IEnumerable<Share> GetShares()
        {
            return Directory.GetDirectories(folder).Select(x => new Share { ShareName = Path.GetFileName(x) }).ToList();
        }

        public void CreateShare(string shareName, string userName, bool publicAccess, string description, string mediaServing, bool remoteAccess)
        {
            Directory.CreateDirectory(Path.Combine(folder, shareName));
        }

        /// <summary>
        /// The folder at path ("/share/folder/"), or null when there is none.
        /// </summary>
        public MetaDirectoryInfo GetDirInfo(string path)
        {
            return Directory.Exists(Path.Combine(folder, path.Trim('/'))) ? new MetaDirectoryInfo { Path = path } : null;
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(Path.Combine(folder, path.Trim('/')));
        }

        /// <summary>
        /// A new device activation code, which the central server turns into a device user.
        /// </summary>
        public DeviceUserDac GetDAC()
        {
            var dac = Guid.NewGuid().ToString("N");
            File.AppendAllLines(Path.Combine(folder, "dacs"), new[] { dac });
            return new DeviceUserDac { Dac = dac };
        }

        /// <summary>
        /// Names the device user for this computer; it must be one that the NAS knows.
        /// </summary>
        public void SetDeviceUser(uint type, string name, string application)
        {
            Login();
        }

        public void Dispose()
        {
        }

        internal static IEnumerable<string[]> Lines(string folder, string file)
        {
            var path = Path.Combine(folder, file);
            return File.Exists(path) ? File.ReadAllLines(path).Select(x => x.Split('\t')) : Enumerable.Empty<string[]>();
        }
    }
}

namespace WDOrionAPI.Concrete
{
    /// <summary>
    /// The central server that activates device users. The stand-in is never reached over the
    /// network: it registers the new device user with the NAS (under the transport root) that
    /// issued the DAC.
    /// </summary>
    public class OrionCentralServer : IDisposable
    {
        public OrionCentralServer(string url)
        {
        }

        public DeviceUser ActivateDevice(string dac)
        {
            var nas = Directory.Exists(Orion.NasRoot) ? Directory.GetDirectories(Orion.NasRoot).FirstOrDefault(x => Orion.Lines(x, "dacs").Any(y => y[0] == dac)) : null;
            if (nas == null)
            {
                throw new AccessDeniedException("Unknown device activation code");
            }
            var user = new DeviceUser { DeviceUserId = Guid.NewGuid().ToString("N"), DeviceUserAuth = Guid.NewGuid().ToString("N") };
            File.AppendAllLines(Path.Combine(nas, "deviceusers"), new[] { user.DeviceUserId + "\t" + user.DeviceUserAuth });
            return user;
        }

        public void Dispose()
        {
        }
    }
}
