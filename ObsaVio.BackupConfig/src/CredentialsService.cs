using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;
using WDTransport.Factories;

namespace ObsaVio.BackupConfig
{
    /// <summary>
    /// Keeps the sign-in tokens of the devices and cloud services, a file each in the folder
    /// CredentialsPath; a token is a pair of strings under a key ("User": name and password).
    /// </summary>
    public class CredentialsService
    {
        public string CredentialsPath
        {
            get { return Path.Combine(BackupPlanService.DataFolder, "Credentials"); }
        }

        public string TransportPluginsPath
        {
            get { return PluginManager.PluginsPath; }
        }

        /// <summary>
        /// Stores the tokens for id, in place of any stored before.
        /// </summary>
        public void SignIn(string id, IEnumerable<KeyValuePair<string, Tuple<string, string>>> tokens, Uri url, string productId, string server)
        {
            Directory.CreateDirectory(CredentialsPath);
            File.WriteAllLines(FileOf(id), tokens.Select(x => string.Join("\t", x.Key, x.Value.Item1, x.Value.Item2)));
        }

        /// <summary>
        /// Whether id is signed in; its volume is then id itself.
        /// </summary>
        public bool HasSigninToken(string id, out string volume)
        {
            volume = File.Exists(FileOf(id)) ? id : null;
            return volume != null;
        }

        public Tuple<string, string> GetCredentials(string id, string key)
        {
            if (!File.Exists(FileOf(id)))
            {
                return null;
            }
            return File.ReadAllLines(FileOf(id)).Select(x => x.Split('\t')).Where(x => x[0] == key)
                                  .Select(x => Tuple.Create(x[1], x[2])).FirstOrDefault();
        }

        /// <summary>
        /// Forgets id's tokens; false when id was not signed in.
        /// </summary>
        public bool SignOut(string id)
        {
            if (!File.Exists(FileOf(id)))
            {
                return false;
            }
            File.Delete(FileOf(id));
            return true;
        }

        /// <summary>
        /// The signed-in user's name, else id.
        /// </summary>
        public string FriendlyName(string id)
        {
            var user = GetCredentials(id, "User");
            return user == null ? id : user.Item1;
        }

        /// <summary>
        /// Makes the plan's target ready: creates its root store.
        /// </summary>
        public void FixupBackupPlan(IBackupPlan plan, string rootStore)
        {
            Directory.CreateDirectory(SessionFactory.GetLocalPath(rootStore));
        }

        public BackupMetadata GetMetadata(IBackupPlan plan)
        {
            return new Engine().GetMetadata(plan);
        }

        private string FileOf(string id)
        {
            return Path.Combine(CredentialsPath, Uri.EscapeDataString(id));
        }
    }
}
