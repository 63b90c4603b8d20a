/*
 * Sets up backup and restore plans whose target is a network storage device reached through the
 * Orion API. ConfigureBackupPlan and ConfigureRestorePlan check whether the device URL is a DNS
 * host name and pick a remote or a local path. On the local path, dialogs collect the user's
 * credentials, a share and folder are chosen and created if needed, a device user is activated
 * with the central server, and credentials are stored before the plan's target fields are filled.
 * The credential properties are shared state: dialogs set them and OrionLogin reads them, so they
 * must be set before any share or folder lookup runs. The user list is fetched once per instance
 * and cached.
 */
using MVVM;
using MVVM.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows;
using WDOrionAPI;
using WDOrionAPI.Concrete;
using WDOrionAPI.Serializable;
using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;
using ObsaVio.BackupConfig.ViewModels;
using ObsaVio.DeviceDiscoveryModel;
using ObsaVio.DevicePlugin;
using WDLocale;
using WDUtilities;
using WDTransport.Factories;

namespace ObsaVio.BackupConfig.ViewModels
{
    /// <summary>
    /// View model for one network storage device, built on the base backup view model. It keeps the
    /// user and admin credentials used for every Orion session it opens.
    /// </summary>
    public class NASDevice : BackupDeviceViewModel
    {
        public NASDevice(IDeviceViewModel deviceviewmodel, bool isCalledFromInstaller)
            : base(deviceviewmodel, isCalledFromInstaller)
        {
            // Starts Volumes as an empty array rather than null, so callers can enumerate it
            // before any volumes are assigned.
            Volumes = new string[] { };
        }

        /// <summary>
        /// Only this class can replace the array; SelectedVolume is read by the installer branch of
        /// ConfigureBackupPlan.
        /// </summary>
        public string[] Volumes { get; private set; }
        public string SelectedVolume { get; set; }

        public override string Name => FriendlyName;
        public override string Name2 => string.Empty;

        /// <summary>
        /// These credential properties are filled by the credentials dialog (or by the single-user
        /// shortcut) and read by OrionLogin. If UserName is still empty when a session opens, that
        /// session does no local login.
        /// </summary>
        protected bool IsAdmin { get; set; }
        protected string Token { get; set; }
        protected string TokenAuth { get; set; }
        protected string UserName { get; set; }
        protected string UserPassword { get; set; }
        protected string AdminUser { get; set; }
        protected string AdminPassword { get; set; }
        /// <summary>
        /// Backing store for URL, used only when the view model's device model is not an
        /// INASDeviceModel.
        /// </summary>
        System.Uri _uri;

        INASDeviceModel NASDeviceModel
        {
            get
            {
                return DeviceModel as INASDeviceModel;
            }
        }

        /// <summary>
        /// Returns an empty string instead of null when the device model is not an INASDeviceModel.
        /// </summary>
        protected string WD2goTokenID
        {
            get
            {
                INASDeviceModel deviceModel = ViewModel.DeviceModel as INASDeviceModel;
                return deviceModel == null ? string.Empty : deviceModel.WD2goTokenID;
            }
        }

        protected string WD2goTokenAuthCode
        {
            get
            {
                INASDeviceModel deviceModel = ViewModel.DeviceModel as INASDeviceModel;
                return deviceModel == null ? string.Empty : deviceModel.WD2goTokenAuthCode;
            }
        }

        /// <summary>
        /// When a NAS device model exists, the URL is read from and written to that model.
        /// Otherwise it lives in _uri, so a URL set before the model is assigned is not moved into
        /// the model later.
        /// </summary>
        protected Uri URL
        {
            get
            {
                INASDeviceModel deviceModel = ViewModel.DeviceModel as INASDeviceModel;
                return deviceModel == null ? _uri : deviceModel.URL;
            }
            set
            {
                INASDeviceModel deviceModel = ViewModel.DeviceModel as INASDeviceModel;
                if (deviceModel != null)
                {
                    deviceModel.URL = value;
                    return;
                }
                _uri = value;
            }
        }

        protected string ProductID
        {
            get
            {
                return DeviceModel == null ? string.Empty : DeviceModel.ProductID;
            }
        }

        /// <summary>
        /// The setter only fills an empty slot: once the view model has a device model, later
        /// assignments are ignored.
        /// </summary>
        public override IDeviceModel DeviceModel
        {
            get
            {
                return ViewModel.DeviceModel;
            }
            set
            {
                if (ViewModel.DeviceModel == null)
                {
                    ViewModel.DeviceModel = value;
                }
            }
        }

        /// <summary>
        /// Cache for the Users property; it stays null until Users is first read.
        /// </summary>
        List<User> _users;

        protected bool HasWD2goAccount
        {
            get
            {
                return false;
            }
        }

        protected User GetUser(IEnumerable<Share> shares)
        {
            return null;
        }

        /// <summary>
        /// Opens an Orion session using the product ID, URL and token pair. A local login happens
        /// only when both Token and TokenAuth are empty. Then it uses the admin account if
        /// adminLogin is requested and AdminUser is set, otherwise the regular user if UserName is
        /// set, and otherwise no login at all. Callers dispose the returned instance.
        /// </summary>
        Orion OrionLogin(bool adminLogin = false)
        {
            var orion = Orion.CreateInstanceById(ProductID, URL, Token, TokenAuth, 300000);
            if (string.IsNullOrEmpty(Token) && string.IsNullOrEmpty(TokenAuth))
            {
                if (adminLogin && !string.IsNullOrEmpty(AdminUser))
                    orion.LocalLogin(AdminUser, AdminPassword);
                else if (!string.IsNullOrEmpty(UserName))
                    orion.LocalLogin(UserName, UserPassword);
            }
            return orion;
        }

        /// <summary>
        /// One access entry grants access only if its user name matches UserName exactly
        /// (case-sensitive) and its access level is "RW", compared without regard to case.
        /// </summary>
        protected bool ShareAccessible(ShareAccess access)
        {
            return string.Equals(access.UserName, UserName) && string.Equals(access.Access, "RW", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A null access list counts as accessible, but an empty list does not, because Any on an
        /// empty sequence returns false.
        /// </summary>
        protected bool ShareAccessible(IEnumerable<ShareAccess> accesses)
        {
            return accesses == null ? true : accesses.Any(y => ShareAccessible(y));
        }

        /// <summary>
        /// A share qualifies only if it has no USB handle and is either public or grants the
        /// current user read-write access. For example, a public share on a USB drive is excluded.
        /// </summary>
        protected bool ShareAccessible(Share share)
        {
            return string.IsNullOrEmpty(share.USBHandle) && (share.PublicAccess || ShareAccessible(share.ShareAccesses));
        }

        /// <summary>
        /// Each read opens a new session and filters the device's shares through ShareAccessible.
        /// </summary>
        protected IEnumerable<Share> Shares
        {
            get
            {
                using (var orion = OrionLogin())
                    return orion.GetShares().Where(x => ShareAccessible(x));
            }
        }

        protected IEnumerable<User> AdminUsers
        {
            get
            {
                using (var orion = OrionLogin())
                    return orion.GetUsers().Where(x => x.IsAdmin);
            }
        }

        /// <summary>
        /// Fetched once with a default login and then cached. Later changes to the credentials do
        /// not refresh it.
        /// </summary>
        protected IEnumerable<User> Users
        {
            get
            {
                if (_users == null)
                    using (var orion = OrionLogin())
                        _users = new List<User>(orion.GetUsers());
                return _users;
            }
        }

        /// <summary>
        /// Finds an accessible share named after the user, compared without regard to case, and
        /// returns its name as the device reports it, or an empty string.
        /// </summary>
        protected string UserShareName
        {
            get
            {
                Share userShare = Shares.FirstOrDefault(x => x.ShareName.Equals(UserName, StringComparison.InvariantCultureIgnoreCase));
                return userShare == null ? string.Empty : userShare.ShareName;
            }
        }

        /// <summary>
        /// Picks the share that holds backups. The name is returned without leading or trailing
        /// forward slashes.
        /// </summary>
        protected string BackupShare
        {
            get
            {
                string backupShare = string.Empty;
                // The "admin" account always uses the "WDBackup" share and creates it through an
                // admin login when it does not exist.
                if ("admin" == UserName)
                {
                    backupShare = "WDBackup";
                    if (!DirectoryExists(backupShare))
                        using (var orion = OrionLogin(true))
                            orion.CreateShare(backupShare, UserName, false, null, null, true);
                }
                else
                {
                    // For other users, the order is: the user's own share, then the user name
                    // itself if the user is an admin, then "Public/WD Backup-<user>" if that
                    // directory exists, and finally the user name. For example, a non-admin "bob"
                    // with no "bob" share and no "Public/WD Backup-bob" directory ends up with
                    // "bob".
                    if (string.IsNullOrEmpty(backupShare))
                        backupShare = UserShareName;
                    if (string.IsNullOrEmpty(backupShare) && IsAdmin)
                        backupShare = UserName;
                    if (string.IsNullOrEmpty(backupShare))
                    {
                        backupShare = "Public/WD Backup-" + UserName;
                        if (!DirectoryExists(backupShare + Path.AltDirectorySeparatorChar))
                            backupShare = UserName;
                    }
                }
                return backupShare.Trim(Path.AltDirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Any non-null directory info from the device counts as existing.
        /// </summary>
        protected bool DirectoryExists(string path)
        {
            using (var orion = OrionLogin())
            {
                MetaDirectoryInfo dirInfo = orion.GetDirInfo(path);
                return !(null == dirInfo);
            }
        }

        /// <summary>
        /// Resolves the backup folder as "/share/" or "/Public/WD Backup-&lt;user&gt;/" and creates
        /// what is missing. This getter can show a dialog and can throw OperationCanceledException,
        /// which ConfigureLocal catches.
        /// </summary>
        protected string BackupFolder
        {
            get
            {
                string[] folders = null;
                string backupFolder = string.Empty;
                // For example, BackupShare "bob" gives "/bob/".
                string path = Path.AltDirectorySeparatorChar + BackupShare + Path.AltDirectorySeparatorChar;
                if (!DirectoryExists(path))
                {
                    // For a DNS host name, no dialog is shown and the public "WD Backup-<user>"
                    // folder is used.
                    if (URL.HostNameType == UriHostNameType.Dns)
                        backupFolder = "/Public/WD Backup-" + UserName + Path.AltDirectorySeparatorChar;
                    else
                    {
                        var vm = new NASBackupFolderViewModel(AdminUsers);
                        vm.FriendlyName = this.FriendlyName;
                        string txt = WDLocale.LocaleMgr.Instance.LookupString("SELECT_SHARE_hdr", "WDBackup");
                        vm.Title = string.Format(txt, FriendlyName);
                        // If the dialog is cancelled or closed without a true result, an
                        // OperationCanceledException is thrown so callers can treat it as the user
                        // backing out.
                        var dialogresult = DialogService.Show(vm, false, 480d);
                        if (dialogresult.HasValue && dialogresult.Value)
                            if (vm.MakePublicShare)
                            {
                                backupFolder = "/Public/WD Backup-" + UserName + Path.AltDirectorySeparatorChar;
                            }
                            else
                            {
                                // Creating a share needs admin rights, so the admin credentials
                                // picked in the dialog are stored first and OrionLogin(true) then
                                // uses them.
                                AdminUser = vm.User.UserName;
                                AdminPassword = vm.Password;
                                using (var orion = OrionLogin(true))
                                {
                                    backupFolder = path;
                                    folders = backupFolder.Split(new char[] { Path.AltDirectorySeparatorChar }, System.StringSplitOptions.RemoveEmptyEntries);
                                    // Only the first path segment is created as a share. For
                                    // "/bob/" that is "bob".
                                    orion.CreateShare(folders[0], UserName, false, null, null, true);
                                }
                            }
                        else
                            throw new OperationCanceledException();
                    }
                    // This fallback covers a dialog-free path that left backupFolder empty.
                    if (string.IsNullOrEmpty(backupFolder))
                        backupFolder = path;
                    folders = backupFolder.Split(new char[] { Path.AltDirectorySeparatorChar }, System.StringSplitOptions.RemoveEmptyEntries);
                    // A share has no sub-folder to create, so a directory is created only for
                    // deeper paths. "/Public/WD Backup-bob/" splits into two segments and is
                    // created; "/bob/" has one segment and is not.
                    if (folders.Length > 1)
                        using (var orion = OrionLogin())
                            orion.CreateDirectory(backupFolder);
                }
                else
                {
                    backupFolder = path;
                }
                // Normalizes the result to exactly one leading and one trailing forward slash.
                return Path.AltDirectorySeparatorChar + backupFolder.Trim(Path.AltDirectorySeparatorChar) + Path.AltDirectorySeparatorChar;
            }
        }

        Nullable<bool> ConfigureRemote(IBackupPlan plan, out string folder)
        {
            folder = null;
            Nullable<bool> dialogresult = null;
            return dialogresult;
        }

        /// <summary>
        /// Collects user credentials and resolves the backup folder. It returns true on success,
        /// false if the dialog or folder selection is cancelled, and null if the dialog gives no
        /// result.
        /// </summary>
        Nullable<bool> ConfigureLocal(IBackupPlan plan, out string folder)
        {
            folder = null;
            Nullable<bool> dialogresult = true;
            User onlyUser = null;
            // With exactly one user on the device, that user is preselected and counts as admin if
            // flagged so.
            if (Users.Count() == 1)
            {
                onlyUser = Users.First();
                UserName = onlyUser.UserName;
                IsAdmin = onlyUser.IsAdmin;
                if (IsAdmin) AdminUser = UserName;
            }
            var vm = new NASUserCredentialsViewModel(Users, URL);
            // The credentials dialog is skipped only when there is a single user whose IsPassword
            // is false; dialogresult then stays true.
            if (null == onlyUser || onlyUser.IsPassword)
                dialogresult = DialogService.Show(vm);
            // The dialog's user replaces any preselected one. An empty or null password is stored
            // as an empty string.
            if (dialogresult.HasValue && dialogresult.Value)
            {
                UserName = vm.User.UserName;
                UserPassword = (string.IsNullOrEmpty(vm.Password) ? string.Empty : vm.Password);
                IsAdmin = vm.User.IsAdmin;
                if (IsAdmin) { AdminUser = UserName; AdminPassword = UserPassword; }
                try
                {
                    // Reading BackupFolder can create shares or directories and can show a further
                    // dialog.
                    folder = BackupFolder;
                }
                catch (OperationCanceledException)
                {
                    dialogresult = false;
                }
            }
            return dialogresult;
        }

        /// <summary>
        /// Builds a backup target on this device. If the device already has a plan, the method can
        /// instead reuse an existing plan when it is called from the installer. It returns true
        /// only when a plan was configured or handed to the callback.
        /// </summary>
        public override bool ConfigureBackupPlan(IBackupPlan plan, Action<IBackupPlan> UpdateBackupPlanAndModel = null)
        {
            var backupPlans = BackupPlanService.GetBackupPlans();
            // Also shows an error when this device is already a target.
            if (CanConfigureBackupPlan(backupPlans))
            {
                Nullable<bool> dialogresult = true;
                string folder;
                var remote = URL.HostNameType == UriHostNameType.Dns;
                if (remote)
                    dialogresult = ConfigureRemote(plan, out folder);
                else
                    dialogresult = ConfigureLocal(plan, out folder);

                // Only a true result goes on. Null or false falls through and returns false.
                if (dialogresult.HasValue && dialogresult.Value)
                {
                    // The target ID is "MyCloud:" followed by the serial number and a trailing
                    // directory separator. CanConfigureBackupPlan compares against this same
                    // string.
                    plan.Target.ID = string.Format("MyCloud:{0}{1}", DeviceModel.SerialNumber, Path.DirectorySeparatorChar);
                    // Converts forward slashes to the platform separator and trims the ends. On
                    // Windows, "/Public/WD Backup-bob/" becomes "Public\WD Backup-bob".
                    folder = folder.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
                    using (var orion = OrionLogin())
                    {
                        // Device activation runs in this order: read the DAC from the device,
                        // exchange it with the central server for a device user ID and auth code,
                        // load those into the session, then register this machine as the device
                        // user.
                        var deviceUserDAC = orion.GetDAC();
                        var settings = BackupPlanService.LoadSettings();
                        using (var server = new OrionCentralServer(settings.WD2goServer))
                        {
                            var deviceUser = server.ActivateDevice(deviceUserDAC.Dac);
                            orion.DeviceUserID = deviceUser.DeviceUserId;
                            orion.DeviceUserAuthCode = deviceUser.DeviceUserAuth;
                            orion.SetDeviceUser(7u, Environment.MachineName, "WD Backup");
                        }
                        // Two credential pairs are stored under the plan's target ID: the
                        // activated device user under "DeviceUser", and the NAS login under
                        // "User". ReAuthenticate reads the "DeviceUser" key back.
                        var tokens = new KeyValuePair<string, Tuple<string, string>>[] { new KeyValuePair<string, Tuple<string, string>>("DeviceUser", new Tuple<string, string>(orion.DeviceUserID, orion.DeviceUserAuthCode)), new KeyValuePair<string, Tuple<string, string>>("User", new Tuple<string, string>(UserName, UserPassword)) };
                        PluginManager.CredentialsService.SignIn(plan.Target.ID, tokens, URL, ProductID, settings.WD2goServer);
                    }

                    plan.Target.DeviceInfo = new DeviceInfo()
                    {
                        VendorID = DeviceModel.VendorID,
                        ProductID = DeviceModel.ProductID,
                        DeviceName = DeviceModel.DeviceName,
                        SerialNumber = DeviceModel.SerialNumber,
                        DeviceUniqueID = DeviceModel.DeviceUniqueID,
                        Name = Name,
                        Name2 = Name2
                    };
                    plan.Target.DisplayPath = folder;
                    // Joins the ID without its trailing separator, the folder, and the backup
                    // store with separators. For example, "MyCloud:SN", "Public\WD Backup-bob" and
                    // the store name give "MyCloud:SN\Public\WD Backup-bob\<store>".
                    plan.Target.RootStore = string.Join(Path.DirectorySeparatorChar.ToString(), plan.Target.ID.TrimEnd(Path.DirectorySeparatorChar), folder.Trim(Path.DirectorySeparatorChar), BackupPlanService.BackupStore.Trim(Path.DirectorySeparatorChar));
                    PluginManager.CredentialsService.FixupBackupPlan(plan, plan.Target.RootStore);
                    // The plan's own path goes one level deeper than RootStore, under the user
                    // container store and then the plan ID.
                    plan.Target.Path = string.Join(Path.DirectorySeparatorChar.ToString(), plan.Target.ID.TrimEnd(Path.DirectorySeparatorChar), folder.Trim(Path.DirectorySeparatorChar), BackupPlanService.UserContainerStore.Trim(Path.DirectorySeparatorChar), plan.ID);
                    var abstractRootString = WDTransport.Factories.SessionFactory.GetAbstractRootExpression(plan.Target.Path);
                    // The transport root pattern is built from the full plan path.
                    plan.Target.TransportRootExpression = new Regex(abstractRootString, RegexOptions.Compiled);
                    return true;
                }
            }
            else
            {
                // In the installer, an existing plan is found by its path prefix: the selected
                // volume combined with the user container store.
                if (IsCalledFromInstaller) //Backup in installer
                {
                    if (backupPlans.Any(y => y.Target.Path.StartsWith(Path.Combine(SelectedVolume,BackupPlanService.UserContainerStore))))
                    {
                        var existingPlan = backupPlans.FirstOrDefault(y => y.Target.Path.StartsWith(Path.Combine(SelectedVolume, BackupPlanService.UserContainerStore)));
                        if (existingPlan != null)
                        {
                            // Assigning the clone to plan changes only the local parameter. The
                            // caller receives the clone only through the callback, which is why
                            // the method returns false when no callback is given.
                            plan = BackupPlanService.Clone(existingPlan);
                            if (UpdateBackupPlanAndModel != null)
                            {
                                UpdateBackupPlanAndModel(plan);
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the local or remote setup and the device activation of ConfigureBackupPlan, but
        /// skips the occupied-target check, the FixupBackupPlan call and the per-plan Path.
        /// </summary>
        public override bool ConfigureRestorePlan(IBackupPlan plan, Action<IBackupPlan> UpdateBackupPlanAndModel = null)
        {
            Nullable<bool> dialogresult = true;
            string folder;
            var remote = URL.HostNameType == UriHostNameType.Dns;
            if (remote)
                dialogresult = ConfigureRemote(plan, out folder);
            else
                dialogresult = ConfigureLocal(plan, out folder);

            if (dialogresult.HasValue && dialogresult.Value)
            {
                plan.Target.ID = string.Format("MyCloud:{0}{1}", DeviceModel.SerialNumber, Path.DirectorySeparatorChar);
                folder = folder.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
                using (var orion = OrionLogin())
                {
                    var deviceUserDAC = orion.GetDAC();
                    var settings = BackupPlanService.LoadSettings();
                    using (var server = new OrionCentralServer(settings.WD2goServer))
                    {
                        var deviceUser = server.ActivateDevice(deviceUserDAC.Dac);
                        orion.DeviceUserID = deviceUser.DeviceUserId;
                        orion.DeviceUserAuthCode = deviceUser.DeviceUserAuth;
                        orion.SetDeviceUser(7u, Environment.MachineName, "WD Backup");
                    }
                    var tokens = new KeyValuePair<string, Tuple<string, string>>[] { new KeyValuePair<string, Tuple<string, string>>("DeviceUser", new Tuple<string, string>(orion.DeviceUserID, orion.DeviceUserAuthCode)), new KeyValuePair<string, Tuple<string, string>>("User", new Tuple<string, string>(UserName, UserPassword)) };
                    PluginManager.CredentialsService.SignIn(plan.Target.ID, tokens, URL, ProductID, settings.WD2goServer);
                }

                // Marks the plan as a guest restore plan.
                plan.IsGuestRestorePlan = true;
                plan.Target.DeviceInfo = new DeviceInfo()
                {
                    VendorID = DeviceModel.VendorID,
                    ProductID = DeviceModel.ProductID,
                    DeviceName = DeviceModel.DeviceName,
                    SerialNumber = DeviceModel.SerialNumber,
                    DeviceUniqueID = DeviceModel.DeviceUniqueID,
                    Name = Name,
                    Name2 = Name2
                };
                plan.Target.DisplayPath = folder;
                plan.Target.RootStore = string.Join(Path.DirectorySeparatorChar.ToString(), plan.Target.ID.TrimEnd(Path.DirectorySeparatorChar), folder.Trim(Path.DirectorySeparatorChar), BackupPlanService.BackupStore.Trim(Path.DirectorySeparatorChar));
                // Unlike backup, the transport root pattern here comes from RootStore, so it
                // covers the whole backup store rather than one plan's folder.
                var abstractRootString = WDTransport.Factories.SessionFactory.GetAbstractRootExpression(plan.Target.RootStore);
                plan.Target.TransportRootExpression = new Regex(abstractRootString, RegexOptions.Compiled);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects the device if any existing plan already targets this serial's ID, and reports it
        /// with the "ERROR_MSG_OCCUPIED_txt" error message.
        /// </summary>
        protected override bool CanConfigureBackupPlan(IEnumerable<IBackupPlan> plans)
        {
            string ID = string.Format("MyCloud:{0}{1}", DeviceModel.SerialNumber, Path.DirectorySeparatorChar);
            if (plans.Any(x => x.Target.ID.Equals(ID)))
            {
                DialogService.ShowError("ERROR_MSG_OCCUPIED_txt");
                return false;
            }
            return true;
        }
        public bool IsSignedIn { get; private set; }
        public System.Windows.Input.ICommand SignOutCommand { get; private set; }

        /// <summary>
        /// Tries a login with the stored device user ID and auth code. Any exception, including one
        /// from a null tuple, counts as invalid.
        /// </summary>
        bool IsValidDeviceUser(Tuple<string, string> deviceuser)
        {
            try
            {
                using (var orion = Orion.CreateInstanceById(ProductID, URL, deviceuser.Item1, deviceuser.Item2, 300000))
                    orion.Login();
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Prompts for new NAS credentials for an existing target ID and signs in again, activating
        /// a new device user only when the stored one no longer logs in.
        /// </summary>
        public void ReAuthenticate(string ID, Uri url)
        {
            // The URL is set first, because the Users lookup, the dialog and OrionLogin below all
            // use the new address.
            URL = url;
            Nullable<bool> dialogresult = true;
            User onlyUser = null;
            if (Users.Count() == 1)
            {
                onlyUser = Users.First();
                UserName = onlyUser.UserName;
                IsAdmin = onlyUser.IsAdmin;
                if (IsAdmin) AdminUser = UserName;
            }
            var vm = new NASUserCredentialsViewModel(Users, URL);
            // Unlike ConfigureLocal, this always shows the dialog, even when the device has one
            // user without a password.
            dialogresult = DialogService.Show(vm);
            if (dialogresult.HasValue && dialogresult.Value)
            {
                UserName = vm.User.UserName;
                UserPassword = (string.IsNullOrEmpty(vm.Password) ? string.Empty : vm.Password);

                Tuple<string, string> deviceUser = PluginManager.CredentialsService.GetCredentials(ID, "DeviceUser");
                var settings = BackupPlanService.LoadSettings();
                // The stored device user is kept if it still logs in; otherwise it is replaced
                // through the same DAC activation sequence used when configuring a plan.
                if (!IsValidDeviceUser(deviceUser))
                {
                    using (var orion = OrionLogin())
                    {
                        var deviceUserDAC = orion.GetDAC();
                        
                        using (var server = new OrionCentralServer(settings.WD2goServer))
                        {
                            var activation = server.ActivateDevice(deviceUserDAC.Dac);
                            orion.DeviceUserID = activation.DeviceUserId;
                            orion.DeviceUserAuthCode = activation.DeviceUserAuth;
                            orion.SetDeviceUser(7u, Environment.MachineName, "WD Backup");
                        }
                        deviceUser = new Tuple<string, string>(orion.DeviceUserID, orion.DeviceUserAuthCode);
                    }
                }
                // Stores the same two keys that plan configuration uses, so the stored credentials
                // keep the same shape.
                var tokens = new KeyValuePair<string, Tuple<string, string>>[] { new KeyValuePair<string, Tuple<string, string>>("DeviceUser", deviceUser), new KeyValuePair<string, Tuple<string, string>>("User", new Tuple<string, string>(UserName, UserPassword)) };
                PluginManager.CredentialsService.SignIn(ID, tokens, URL, ProductID, settings.WD2goServer);
            }
        }
    }
}
