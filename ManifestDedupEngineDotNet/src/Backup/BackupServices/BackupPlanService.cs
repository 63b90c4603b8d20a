using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using ManifestDedupEngineDotNet;

namespace ObsaVio.Backup.BackupServices
{
    /// <summary>
    /// Keeps the backup plans, a file each, and the settings in the application's data folder,
    /// and starts backups.
    /// </summary>
    public static class BackupPlanService
    {
        private const string PlanFiles = "*.plan";

        /// <summary>
        /// The folder on a target that holds the backups.
        /// </summary>
        public static string BackupStore
        {
            get { return "Backups"; }
        }

        /// <summary>
        /// The folder on a target that holds this computer's backups.
        /// </summary>
        public static string UserContainerStore
        {
            get { return BackupStore + Path.DirectorySeparatorChar + Environment.MachineName; }
        }

        /// <summary>
        /// The application's data folder, which holds the plans, the settings and the credentials.
        /// </summary>
        public static string DataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DALMEVIA Backup"); }
        }

        public static IBackupPlan Clone(IBackupPlan plan)
        {
            return Deserialize(Serialize(plan));
        }

        public static void SaveBackupPlan(IBackupPlan plan)
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllBytes(Path.Combine(DataFolder, plan.ID + PlanFiles.Substring(1)), Serialize(plan));
        }

        public static IEnumerable<IBackupPlan> GetBackupPlans()
        {
            if (!Directory.Exists(DataFolder))
            {
                return new List<IBackupPlan>();
            }
            return Directory.GetFiles(DataFolder, PlanFiles).Select(x => Deserialize(File.ReadAllBytes(x))).ToList();
        }

        /// <summary>
        /// The settings file's settings; the defaults while there is none.
        /// </summary>
        public static Settings LoadSettings()
        {
            var file = Path.Combine(DataFolder, "settings.xml");
            if (!File.Exists(file))
            {
                return new Settings();
            }
            using (var stream = File.OpenRead(file))
            {
                return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Backs the plan up now, and returns when the backup is done.
        /// </summary>
        public static void BackupNow(IBackupPlan plan)
        {
            new Engine().PerformBackup(plan);
        }

        private static byte[] Serialize(IBackupPlan plan)
        {
            using (var stream = new MemoryStream())
            {
                Formatter().Serialize(stream, plan);
                return stream.ToArray();
            }
        }

        private static IBackupPlan Deserialize(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return (IBackupPlan)Formatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// The plans' serialisation; a Regex, which not every runtime serialises, is kept as its
        /// pattern and options.
        /// </summary>
        private static BinaryFormatter Formatter()
        {
            var surrogates = new SurrogateSelector();
            surrogates.AddSurrogate(typeof(Regex), new StreamingContext(StreamingContextStates.All), new RegexSurrogate());
            return new BinaryFormatter { SurrogateSelector = surrogates };
        }

        private class RegexSurrogate : ISerializationSurrogate
        {
            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                info.AddValue("pattern", obj.ToString());
                info.AddValue("options", ((Regex)obj).Options);
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                return new Regex(info.GetString("pattern"), (RegexOptions)info.GetValue("options", typeof(RegexOptions)));
            }
        }
    }

    public class Settings
    {
        public Settings()
        {
            WD2goServer = "http://localhost/";
        }

        /// <summary>
        /// The URL of the central server that activates NAS device users.
        /// </summary>
        public string WD2goServer { get; set; }
    }
}
