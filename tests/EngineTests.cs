/*
 * Backs a temp source folder up twice through BackupPlanService.BackupNow, reads the snapshots
 * back with Engine's ListDates and GetFileLister, and restores chosen items with PerformRestore.
 * The constructor runs before each test, so each test has its own folders and its own two
 * snapshots. a.txt changes from "old" to "new" between them, b.txt and sub/c.txt stay the same,
 * and skip.txt is excluded by a file rule. Restore builds a RestorePlan over the store with one
 * ticked item and a snapshot index, where 0 is the oldest.
 */
using System.IO;
using System.Linq;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Backups through BackupPlanService.BackupNow, read back and restored through the Engine.
    /// </summary>
    public class EngineTests
    {
        readonly string source = Folders.New();
        /// <summary>
        /// New's path ends with a separator, so the store is the folder "store" inside a fresh
        /// folder.
        /// </summary>
        readonly string store = Folders.New() + "store";
        readonly BackupPlan plan;

        /// <summary>
        /// Two backups of the source folder, with a.txt changed between them and skip.txt
        /// excluded by a rule.
        /// </summary>
        public EngineTests()
        {
            Folders.Write(source, "a.txt", "old");
            Folders.Write(source, "b.txt", "same");
            Folders.Write(source, "skip.txt", "excluded");
            Folders.Write(source, Path.Combine("sub", "c.txt"), "deep");
            plan = Folders.Plan(source, store);
            // The exclusion names the folder and the file separately, and it is added after Plan
            // has included the whole source folder.
            plan.Sources.Single().Set(new BackupFile { Path = source, Name = "skip.txt", Included = false });
            BackupPlanService.BackupNow(plan);
            Folders.Write(source, "a.txt", "new");
            BackupPlanService.BackupNow(plan);
        }

        IRestorePlan Restore(int index, string restoreTo, BackupItem ticked)
        {
            // RestoreTo null restores to the original location, as one test below shows.
            var restore = new RestorePlan { BackupStorePath = store, BackupDateIndex = index, RestoreTo = restoreTo };
            restore.Source.Set(ticked);
            new Engine().PerformRestore(restore);
            return restore;
        }

        [Fact]
        public void Backup_KeepsSnapshotsOldestFirst_ContentOnce_NoExcludedFile()
        {
            var engine = new Engine();
            var dates = engine.ListDates(plan).ToList();

            Assert.Equal(2, dates.Count);
            // ListDates gives the snapshots oldest first.
            Assert.True(dates[0] < dates[1]);
            // a.txt twice, b.txt and sub/c.txt once each, however many snapshots hold them.
            Assert.Equal(4, Directory.GetFiles(Path.Combine(store, "objects")).Length);
            for (var index = 0; index < 2; index++)
            {
                // Folders are listed by full path with a trailing separator and marked "+" here.
                // Both snapshots give the same three entries, and skip.txt is in neither.
                var names = engine.GetFileLister(plan, index).GetFiles(source).Select(x => x.Name + (x.IsFolder ? "+" : ""));
                Assert.Equal(new[] { source + "a.txt", source + "b.txt", source + "sub/+" }, names.OrderBy(x => x));
            }
        }

        [Fact]
        public void GetFiles_EmptyPathGivesTheRoots()
        {
            // An empty path lists the root of the backed-up paths as a single folder, for example
            // "/" for a source under /tmp.
            var roots = new Engine().GetFileLister(plan, 1).GetFiles(string.Empty);

            Assert.Equal(Path.GetPathRoot(source), Assert.Single(roots).Name);
            Assert.True(roots[0].IsFolder);
        }

        [Fact]
        public void Restore_TickedFolderGoesUnderItsLastSegment()
        {
            var to = Folders.New();

            Restore(1, to, new BackupFolder { Path = source + "sub/", Included = true });

            Assert.Equal("deep", File.ReadAllText(Path.Combine(to, "sub", "c.txt")));
            Assert.Single(Directory.GetFiles(to, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void Restore_OneFileLandsWhereThePreviewLooksForIt()
        {
            var to = Folders.New();
            var file = new BackupFile { Path = source, Name = "a.txt", Included = true };

            // RestoreTo is given with a trailing separator. The file lands in a folder named after
            // the last segment of its original folder, so it becomes to/<source folder name>/a.txt
            // with snapshot 1's content "new".
            Restore(1, Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(to), file);

            // As RestoreViewModel.BackgroundPreview looks for it.
            var volume = Path.GetFileName(file.Path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            Assert.Equal("new", File.ReadAllText(Path.Combine(to, volume, file.Name)));
        }

        [Fact]
        public void Restore_WithoutRestoreTo_WritesBackToTheOriginalPath()
        {
            // Deleting b.txt first means that finding it afterwards proves the restore wrote it
            // back to its original path.
            File.Delete(source + "b.txt");

            Restore(1, null, new BackupFile { Path = source, Name = "b.txt", Included = true });

            Assert.Equal("same", File.ReadAllText(source + "b.txt"));
        }

        [Fact]
        public void Restore_OlderSnapshotGivesTheOlderContent()
        {
            var to = Folders.New();

            // Snapshot 0 holds a.txt as "old". skip.txt is still in the source folder but was
            // never backed up, so it is not restored.
            Restore(0, to, new BackupFolder { Path = source, Included = true });

            var restored = Path.Combine(to, Path.GetFileName(source.TrimEnd('/')));
            Assert.Equal("old", File.ReadAllText(Path.Combine(restored, "a.txt")));
            Assert.False(File.Exists(Path.Combine(restored, "skip.txt")));
        }
    }
}
