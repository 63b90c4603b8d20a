using System;
using System.IO;
using System.Linq;
using ObsaVio.Backup;

namespace Tests
{
    static class Folders
    {
        /// <summary>
        /// A new empty folder under the temp folder, its path ending with a separator.
        /// </summary>
        public static string New()
        {
            var path = Path.Combine(Path.GetTempPath(), "backup-tests", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Writes text to the file at folder plus name, creating its folders.
        /// </summary>
        public static string Write(string folder, string name, string text)
        {
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A new plan that backs the source folder up into the store folder.
        /// </summary>
        public static BackupPlan Plan(string source, string store)
        {
            var plan = new BackupPlan();
            var computer = plan.Sources.Single();
            computer.ClearSelection();
            computer.Set(new BackupFolder { Path = source, Included = true });
            plan.Target.ID = store;
            plan.Target.Path = store;
            return plan;
        }
    }
}
