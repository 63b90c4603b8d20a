// Stand-in for a cloud storage plug-in: one service, "DropBox", which the backup program finds as
// an export "CloudDeviceViewModel" in its Plugins folder. The service's files live under the
// transport root (WDTRANSPORT_ROOT/DropBox/account, through SessionFactory); signing in stores a
// token with the program's credentials service instead of asking the service for one.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using ObsaVio.BackupConfig;
using ObsaVio.DeviceDiscoveryModel;
using ObsaVio.DevicePlugin;
using WDTransport.Factories;

namespace CloudPlugin
{
    [Export("CloudDeviceViewModel", typeof(IDeviceViewModel))]
    public class DropBoxViewModel : ICloudDeviceViewModel
    {
        private const string ID = "DropBox:account/";

        public DropBoxViewModel()
        {
            DeviceModel = new DeviceModel { DeviceName = "DropBox", DeviceUniqueID = ID };
            SignInViewModel = new DropBoxSignInViewModel(ID);
        }

        public IDeviceModel DeviceModel { get; set; }

        public string DeviceUniqueID
        {
            get { return ID; }
        }

        public string DeviceName
        {
            get { return "DropBox"; }
        }

        public string DeviceNameLine1
        {
            get { return "DROPBOX_txt"; }
        }

        public string DeviceNameLine2
        {
            get { return null; }
        }

        public Uri DeviceImageFrontFacing
        {
            get { return null; }
        }

        public ISignInViewModel SignInViewModel { get; private set; }

        public string TransportRootExpression
        {
            get { return SessionFactory.GetAbstractRootExpression(ID); }
        }
    }

    public class DropBoxSignInViewModel : ISignInViewModel
    {
        private readonly string id;

        public DropBoxSignInViewModel(string id)
        {
            this.id = id;
        }

        public string CredentialsPath { get; set; }
        public Action OkayAction { get; set; }
        public Action CancelAction { get; set; }

        /// <summary>
        /// The stand-in keeps no session: signing in needs nothing beforehand.
        /// </summary>
        public void InitSession(string transportPluginsPath, bool Login)
        {
        }

        /// <summary>
        /// Signs userName in: makes the account's folder, stores its token, and calls OkayAction.
        /// </summary>
        public void SignIn(string userName)
        {
            Directory.CreateDirectory(SessionFactory.GetLocalPath(id));
            var token = new KeyValuePair<string, Tuple<string, string>>("User", Tuple.Create(userName, Guid.NewGuid().ToString("N")));
            PluginManager.CredentialsService.SignIn(id, new[] { token }, null, null, null);
            if (OkayAction != null)
            {
                OkayAction();
            }
        }
    }
}
