using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using ObsaVio.Backup;
using WDTransport.Factories;

namespace ManifestDedupEngineDotNet
{
    /// <summary>
    /// Backs up into, and restores from, a manifest store at the plan's Target.Path: the content
    /// objects, each named by its SHA-256 and stored once however many snapshots hold it; one
    /// manifest a snapshot, named by its UTC time, with a line a file (hash, length, full path);
    /// and the backup's metadata. Paths are read and written through SessionFactory.GetLocalPath.
    /// </summary>
    public class Engine
    {
        private const string Objects = "objects";
        private const string Snapshots = "snapshots";
        private const string Metadata = "metadata";
        private const string SnapshotName = "yyyyMMdd'T'HHmmssfffffff'Z'";
        internal static readonly char[] Separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        /// <summary>
        /// Backs up the files that the plan's enabled sources include as a new snapshot.
        /// </summary>
        public void PerformBackup(IBackupPlan plan)
        {
            var store = SessionFactory.GetLocalPath(plan.Target.Path);
            Directory.CreateDirectory(Path.Combine(store, Objects));
            Directory.CreateDirectory(Path.Combine(store, Snapshots));

            var files = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var source in plan.Sources.Where(x => x.IsEnabled))
            {
                foreach (var path in source.IncludedPaths)
                {
                    var local = SessionFactory.GetLocalPath(path);
                    if (Directory.Exists(local))
                    {
                        var prefix = local.TrimEnd(Separators).Length + 1;
                        var folder = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(path);
                        files.UnionWith(Directory.EnumerateFiles(local, "*", SearchOption.AllDirectories)
                            .Select(x => folder + x.Substring(prefix))
                            .Where(x => IsIncluded(source, x)));
                    }
                    else if (File.Exists(local) && IsIncluded(source, path))
                    {
                        files.Add(path);
                    }
                }
            }

            var manifest = new List<string>();
            foreach (var file in files)
            {
                var local = SessionFactory.GetLocalPath(file);
                string hash;
                long length;
                using (var stream = File.OpenRead(local))
                using (var sha = SHA256.Create())
                {
                    hash = BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
                    length = stream.Length;
                }
                var content = Path.Combine(store, Objects, hash);
                if (!File.Exists(content))
                {
                    File.Copy(local, content);
                }
                manifest.Add(string.Join("\t", hash, length, file));
            }

            // The metadata: the user's profile, then each volume (a root of the backed-up paths).
            var roots = files.Select(Root).Distinct();
            var profile = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            File.WriteAllLines(Path.Combine(store, Metadata), new[] { profile }.Concat(roots.Select(x => x + "\t" + x)));
            File.WriteAllLines(Path.Combine(store, Snapshots, DateTime.UtcNow.ToString(SnapshotName, CultureInfo.InvariantCulture)), manifest);
        }

        /// <summary>
        /// The times of the plan's snapshots, as local times, oldest first.
        /// </summary>
        public IEnumerable<DateTime> ListDates(IBackupPlan plan)
        {
            return SnapshotFiles(SessionFactory.GetLocalPath(plan.Target.Path))
                .Select(x => DateTime.ParseExact(Path.GetFileName(x), SnapshotName, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal))
                .ToList();
        }

        public FileLister GetFileLister(IBackupPlan plan, int index)
        {
            return new FileLister(ReadManifest(SessionFactory.GetLocalPath(plan.Target.Path), index).Select(x => x[2]));
        }

        /// <summary>
        /// Restores the files of snapshot BackupDateIndex that the plan's Source includes, to where
        /// they were, or under RestoreTo; stops between files once cancel is set. Returns the local
        /// paths written.
        /// </summary>
        public IList<string> PerformRestore(IRestorePlan plan, CancellationToken cancel = default(CancellationToken))
        {
            var store = SessionFactory.GetLocalPath(plan.BackupStorePath);
            var restored = new List<string>();
            foreach (var line in ReadManifest(store, plan.BackupDateIndex))
            {
                cancel.ThrowIfCancellationRequested();
                var file = line[2];
                string folder, name;
                Split(file, out folder, out name);
                if (plan.Source.IsIncluded(folder, name) != true)
                {
                    continue;
                }
                var target = file;
                if (plan.RestoreTo != null)
                {
                    // Under RestoreTo, in a folder named by the last segment of the ticked item's
                    // path, keeping the path below it.
                    var ticked = plan.Source.RuleFor(folder, name).Path;
                    target = Path.Combine(plan.RestoreTo, Path.GetFileName(ticked.TrimEnd(Separators)), file.Substring(ticked.Length));
                }
                target = SessionFactory.GetLocalPath(target);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(store, Objects, line[0]), target, true);
                restored.Add(target);
            }
            return restored;
        }

        public BackupMetadata GetMetadata(IBackupPlan plan)
        {
            var lines = File.ReadAllLines(Path.Combine(SessionFactory.GetLocalPath(plan.Target.Path), Metadata));
            return new BackupMetadata
            {
                UserProfile = lines[0],
                Volumes = lines.Skip(1).Select(x => x.Split('\t')).ToDictionary(x => x[0], x => x[1])
            };
        }

        /// <summary>
        /// The root of path, as the transport's root expression for it matches.
        /// </summary>
        public static string Root(string path)
        {
            return Regex.Match(path, SessionFactory.GetAbstractRootExpression(path)).Value;
        }

        private static bool IsIncluded(IBackupSource source, string file)
        {
            string folder, name;
            Split(file, out folder, out name);
            return source.IsIncluded(folder, name) == true;
        }

        /// <summary>
        /// A file's folder (ending with its separator) and name, as the selection rules take them.
        /// </summary>
        private static void Split(string file, out string folder, out string name)
        {
            var split = file.LastIndexOfAny(Separators) + 1;
            folder = file.Substring(0, split);
            name = file.Substring(split);
        }

        private static IEnumerable<string> SnapshotFiles(string store)
        {
            var folder = Path.Combine(store, Snapshots);
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(x => x, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        /// <summary>
        /// The lines of snapshot index (oldest first), split into hash, length and path.
        /// </summary>
        private static IEnumerable<string[]> ReadManifest(string store, int index)
        {
            if (!Directory.Exists(store))
            {
                throw new DirectoryNotFoundException("No backup store at " + store);
            }
            return File.ReadAllLines(SnapshotFiles(store).ElementAt(index)).Select(x => x.Split(new[] { '\t' }, 3));
        }
    }

    /// <summary>
    /// What a backup records about the computer it came from: the user's profile folder, and its
    /// volumes (the roots of the backed-up paths, each to the root it had there).
    /// </summary>
    public class BackupMetadata
    {
        public string UserProfile { get; set; }
        public Dictionary<string, string> Volumes { get; set; }
    }
}
