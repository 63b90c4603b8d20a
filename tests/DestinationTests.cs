/*
 * Configures backup and restore targets through the wizard's destination types: the one cloud
 * service among PluginManager's cloud view models, and NAS devices described by files under the
 * WDTRANSPORT_ROOT folder. Each NAS gets a random loopback port and a fresh serial, so its folder
 * and credential id stay apart from those of other tests. After configuration, the tests check the
 * target's id, paths and TransportRootExpression, the credentials that
 * PluginManager.CredentialsService stored under the volume id, and that a second view model of the
 * same device sets up a guest restore plan over the same RootStore.
 */
using System;
using System.IO;
using System.Linq;
using ObsaVio.Backup;
using ObsaVio.BackupConfig;
using ObsaVio.BackupConfig.Models;
using ObsaVio.BackupConfig.ViewModels;
using ObsaVio.DeviceDiscoveryModel;
using ObsaVio.DevicePlugin;
using WDOrionAPI;
using WDTransport.Factories;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The wizard's destinations: the cloud service of the CloudPlugin stand-in, and a NAS that
    /// the Orion stand-in keeps under the transport root.
    /// </summary>
    [Collection("Plans and plug-ins")]
    public class DestinationTests
    {
        /// <summary>
        /// Expected paths are joined with the platform separator, as in "DropBox:account" +
        /// separator + "Backups".
        /// </summary>
        static readonly char Separator = Path.DirectorySeparatorChar;

        /// <summary>
        /// How a device plug-in shows the NAS.
        /// </summary>
        class NasViewModel : IDeviceViewModel
        {
            /// <summary>
            /// Only DeviceModel is set. The id and name properties pass through to it, and the
            /// second name line and the picture stay null.
            /// </summary>
            public IDeviceModel DeviceModel { get; set; }
            public string DeviceUniqueID { get { return DeviceModel.DeviceUniqueID; } }
            public string DeviceName { get { return DeviceModel.DeviceName; } }
            public string DeviceNameLine1 { get { return DeviceName; } }
            public string DeviceNameLine2 { get { return null; } }
            public Uri DeviceImageFrontFacing { get { return null; } }
        }

        /// <summary>
        /// A NAS at a loopback URL with these users (lines: name, password, "admin" or nothing)
        /// and shares.
        /// </summary>
        static DeviceModel Nas(string[] users, params string[] shares)
        {
            // Next's upper bound is exclusive, so the port lies between 1024 and 65535.
            var url = new Uri("http://127.0.0.1:" + new Random().Next(1024, 65536) + "/");
            var folder = Path.Combine(Environment.GetEnvironmentVariable("WDTRANSPORT_ROOT"), "NAS", url.Host + "_" + url.Port);
            Directory.CreateDirectory(folder);
            foreach (var share in shares)
                Directory.CreateDirectory(Path.Combine(folder, share));
            // Each line has a user's name, password and role separated by tabs. For example,
            // "bob\t\tadmin" is an admin with an empty password.
            File.WriteAllLines(Path.Combine(folder, "users"), users);
            // The serial also serves as the unique id, and the target id is built from it.
            var serial = "SN" + Guid.NewGuid().ToString("N");
            return new DeviceModel { VendorID = "1058", ProductID = "NAS1", DeviceName = "NAS Model", SerialNumber = serial, DeviceUniqueID = serial, URL = url };
        }

        [Fact]
        public void Cloud_SignInPageOk_ConfiguresThePlan_AndTheServiceShowsSignedIn()
        {
            var cloud = PluginManager.CloudDeviceViewModels.OfType<ICloudDeviceViewModel>().Single();
            var device = new CloudDeviceViewModel(cloud, false);
            Assert.False(device.IsSignedIn);
            Assert.Empty(device.Volumes);
            var model = new ConfigModel();
            var next = new WD2GoViewModel(null);
            IPageViewModel shown = null;
            // The callback records the page the sign-in moves to. Passing next lets the test check
            // that a successful sign-in shows it.
            var page = device.CloudSignInViewModel(model.BackupPlan, next, null, x => shown = x, false);

            ((dynamic)((CloudSignInPageViewModel)page).SignInViewModel).SignIn("alice");

            // After SignIn("alice"), the target's id is the service root and RootStore is its
            // Backups folder. Path is RootStore plus the machine name and the plan id, and
            // DisplayPath is the signed-in user.
            Assert.Same(next, shown);
            var target = model.BackupPlan.Target;
            Assert.Equal("DropBox:account/", target.ID);
            Assert.Equal("DropBox:account" + Separator + "Backups", target.RootStore);
            Assert.Equal(string.Join(Separator.ToString(), "DropBox:account", "Backups", Environment.MachineName, model.BackupPlan.ID), target.Path);
            Assert.Equal("alice", target.DisplayPath);
            Assert.Equal("DROPBOX_txt", target.DeviceInfo.Name);
            Assert.Equal("DropBox:account/", target.DeviceInfo.DeviceUniqueID);
            Assert.Matches(target.TransportRootExpression, target.Path);
            // GetLocalPath maps the abstract RootStore to
            // WDTRANSPORT_ROOT/DropBox/account/Backups, and the sign-in must have created that
            // folder.
            Assert.True(Directory.Exists(SessionFactory.GetLocalPath(target.RootStore)));

            // A fresh view model picks up the stored sign-in: it starts signed in, with the
            // service id as its only volume.
            var signedIn = new CloudDeviceViewModel(cloud, false);
            Assert.True(signedIn.IsSignedIn);
            Assert.Equal(new[] { cloud.DeviceUniqueID }, signedIn.Volumes);

            var restore = new BackupPlan();
            Assert.True(signedIn.ConfigureRestorePlan(restore));
            Assert.True(restore.IsGuestRestorePlan);
            Assert.Equal(target.RootStore, restore.Target.RootStore);
        }

        [Fact]
        public void Nas_OneAdminWithoutPassword_BacksUpToTheUsersShare_WithAnActivatedDeviceUser()
        {
            // The only user, bob, is an admin with an empty password, and the only share is named
            // after him. The plan's DisplayPath and RootStore therefore both come out under bob.
            var nas = Nas(new[] { "bob\t\tadmin" }, "bob");
            var device = new NASDevice(new NasViewModel { DeviceModel = nas }, false);
            var plan = new BackupPlan();

            Assert.True(device.ConfigureBackupPlan(plan));

            // The target id is "MyCloud:", then the serial, then a separator.
            var id = "MyCloud:" + nas.SerialNumber + Separator;
            Assert.Equal(id, plan.Target.ID);
            Assert.Equal("bob", plan.Target.DisplayPath);
            Assert.Equal(id + "bob" + Separator + "Backups", plan.Target.RootStore);
            Assert.Equal(string.Join(Separator.ToString(), id + "bob", "Backups", Environment.MachineName, plan.ID), plan.Target.Path);
            Assert.Matches(plan.Target.TransportRootExpression, plan.Target.Path);
            Assert.Equal("bob", PluginManager.CredentialsService.FriendlyName(id));
            // The pair stored under "DeviceUser" is a device user id and auth. Logging a new Orion
            // instance in with them shows the device user was activated, and the test fails if
            // Login throws.
            var deviceUser = PluginManager.CredentialsService.GetCredentials(id, "DeviceUser");
            Orion.CreateInstanceById(nas.ProductID, nas.URL, deviceUser.Item1, deviceUser.Item2, 300000).Login();

            var restore = new BackupPlan();
            Assert.True(new NASDevice(new NasViewModel { DeviceModel = nas }, false).ConfigureRestorePlan(restore));
            Assert.True(restore.IsGuestRestorePlan);
            Assert.Equal(plan.Target.RootStore, restore.Target.RootStore);
        }

        [Fact]
        public void NasCredentials_RightPasswordClosesTheDialog()
        {
            // bob is an admin without a password and comes first. carol has the password "secret"
            // and no role.
            var nas = Nas(new[] { "bob\t\tadmin", "carol\tsecret\t" });
            var users = new Orion(nas.URL).GetUsers();
            var closed = false;
            var vm = new NASUserCredentialsViewModel(users, nas.URL) { DialogResultTrueAction = () => closed = true };
            // The dialog starts with the first user that GetUsers returned.
            Assert.Equal("bob", vm.User.UserName);

            vm.User = users.Single(x => x.UserName == "carol");
            vm.Password = "secret";
            // With carol's right password, the command runs DialogResultTrueAction and leaves the
            // dialog enabled.
            vm.DialogResultTrueCommand.Execute(null);

            Assert.True(closed);
            Assert.True(vm.IsEnabled);
        }

        [Fact]
        public void Credentials_SignInStores_SignOutForgets()
        {
            var service = PluginManager.CredentialsService;
            // A new Guid makes the id unique, so no earlier sign-in is found under it.
            var id = "Service:" + Guid.NewGuid().ToString("N") + "/";
            string volume;

            service.SignIn(id, new[] { new System.Collections.Generic.KeyValuePair<string, Tuple<string, string>>("User", Tuple.Create("dana", "pw")) }, null, null, null);

            Assert.True(service.HasSigninToken(id, out volume));
            // HasSigninToken gives back the volume, which here is the id itself.
            Assert.Equal(id, volume);
            Assert.Equal(Tuple.Create("dana", "pw"), service.GetCredentials(id, "User"));
            Assert.Null(service.GetCredentials(id, "DeviceUser"));
            // FriendlyName gives the signed-in user name while signed in, and falls back to the id
            // once signed out.
            Assert.Equal("dana", service.FriendlyName(id));

            Assert.True(service.SignOut(id));
            Assert.False(service.HasSigninToken(id, out volume));
            Assert.Null(service.GetCredentials(id, "User"));
            Assert.Equal(id, service.FriendlyName(id));
            // A second SignOut returns false because nothing is left under the id.
            Assert.False(service.SignOut(id));
        }
    }
}
