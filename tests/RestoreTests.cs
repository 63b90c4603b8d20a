/*
 * Drives the restore dialog's Folder and File tree items and its RestoreProgressViewModel over a
 * backup of a source folder holding a.txt and sub/c.txt. Tree items call out through static
 * delegates on Folder and File. The first test sets these delegates to list entries from an Engine
 * file lister and to read and write a RestorePlan's selection. The progress tests poll IsRestoring
 * for up to ten seconds until the background restore ends, then check its result flags, the
 * restored paths and the retry command.
 */
using System.IO;
using System.Linq;
using System.Threading;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;
using ObsaVio.BackupRestore.ViewModels;
using Xunit;
using File = ObsaVio.BackupRestore.ViewModels.File;

namespace Tests
{
    /// <summary>
    /// The restore dialog's tree items and its progress dialog, over a real backup.
    /// </summary>
    public class RestoreTests
    {
        readonly string source = Folders.New();
        readonly string store = Folders.New() + "store";

        public RestoreTests()
        {
            Folders.Write(source, "a.txt", "a");
            Folders.Write(source, Path.Combine("sub", "c.txt"), "c");
        }

        [Fact]
        public void FolderAndFile_ChildrenListedWhenFirstRead_TicksWriteTheRestorePlan()
        {
            // Only this test backs up here, and it lists snapshot 0. The progress tests make their
            // own backups, one of them only after a first failure.
            var plan = Folders.Plan(source, store);
            BackupPlanService.BackupNow(plan);
            var lister = new Engine().GetFileLister(plan, 0);
            var restore = new RestorePlan();
            var listed = 0;
            var expanded = 0;
            // As RestoreViewModel joins them: GetSubFolder, IsIncludedUI, SetRestorePlan.
            Folder.GetSubFolders = folder =>
            {
                // Counting listings lets the test check when children are read, and that they are
                // read just once.
                listed++;
                foreach (var entry in lister.GetFiles(folder.Path))
                {
                    if (entry.IsFolder)
                        folder.SubFolders.Add(new Folder(entry.Name, null, false));
                    else
                        folder.Files.Add(new File(entry.Name, 0));
                }
            };
            // Counting expansions shows whether setting Included raises OnFolderExpanded.
            Folder.OnFolderExpanded = () => expanded++;
            // One delegate serves both item kinds: a folder is asked with a null name, and a file
            // with its own name.
            Folder.IsIncluded = File.IsIncluded = item => restore.IsIncludedForUI(item.Path, item is Folder ? null : item.Name);
            // A tick becomes a folder or file rule in the restore plan's Source. Since include is
            // nullable, only true includes.
            Folder.SetRestorePlan = File.SetRestorePlan = (item, include) => restore.Source.Set(item is Folder
                ? new BackupFolder { Path = item.Path, Included = include == true }
                : (BackupItem)new BackupFile { Path = item.Path, Name = item.Name, Included = include == true });

            var root = new Folder(source, null, true);
            // Building the root lists nothing; the first read of SubFolders triggers the listing.
            Assert.Equal(0, listed);
            var sub = (Folder)root.SubFolders.Single();
            var file = root.Files.Single();
            // Reading Files right after SubFolders reuses that one listing.
            Assert.Equal(1, listed);
            Assert.Equal("sub", sub.Name);
            Assert.Equal("a.txt", file.Name);
            // A file's Path is its folder, not its full path.
            Assert.Equal(source, file.Path);

            // Ticking one file adds just that file and makes the root partly checked (null), while
            // sub stays unticked.
            file.IsChecked = true;
            Assert.Equal(new[] { source + "a.txt" }, restore.IncludedPaths);
            Assert.Null(root.IsChecked);
            Assert.False(sub.IsChecked);

            // Ticking the root replaces the file rule with a single folder rule and ticks both
            // children.
            root.IsChecked = true;
            Assert.Equal(new[] { source }, restore.IncludedPaths);
            Assert.True(file.IsChecked);
            Assert.True(sub.IsChecked);

            // Setting Included on sub raises OnFolderExpanded once, without listing again.
            sub.Included = true;
            Assert.Equal(1, expanded);
            Assert.Equal(1, listed);
        }

        static RestoreProgressViewModel Restore(RestorePlan restore)
        {
            var vm = new RestoreProgressViewModel(new Engine(), restore);
            // SpinUntil returns false on timeout, which fails the assertion instead of hanging the
            // test.
            Assert.True(SpinWait.SpinUntil(() => !vm.IsRestoring, 10000));
            return vm;
        }

        [Fact]
        public void Progress_RestoresTheTickedFilesIntoRestoreTo()
        {
            BackupPlanService.BackupNow(Folders.Plan(source, store));
            var to = Folders.New();
            var restore = new RestorePlan { BackupStorePath = store, RestoreTo = to };
            restore.Source.Set(new BackupFolder { Path = source + "sub/", Included = true });

            var vm = Restore(restore);

            Assert.True(vm.IsSucceeded);
            Assert.False(vm.IsFailed);
            // Only sub is ticked, so c.txt lands at to/sub/c.txt and Restored lists just that
            // path.
            Assert.Equal(new[] { Path.Combine(to, "sub", "c.txt") }, vm.Restored);
            Assert.Equal("c", System.IO.File.ReadAllText(vm.Restored[0]));
        }

        [Fact]
        public void Progress_MissingStoreFails_RetryOnceTheStoreExistsSucceeds()
        {
            var to = Folders.New();
            var restore = new RestorePlan { BackupStorePath = store, RestoreTo = to };
            restore.Source.Set(new BackupFolder { Path = source, Included = true });

            // The store does not exist yet, so the restore fails, sets Error and offers a retry.
            var vm = Restore(restore);
            Assert.True(vm.IsFailed);
            Assert.False(vm.IsSucceeded);
            Assert.NotEmpty(vm.Error);
            Assert.True(vm.ErrorRetryCommand.CanExecute(null));

            // Backing up now creates the store. The retry runs the restore again, and after
            // waiting the same way it restores both files.
            BackupPlanService.BackupNow(Folders.Plan(source, store));
            vm.ErrorRetryCommand.Execute(null);
            Assert.True(SpinWait.SpinUntil(() => !vm.IsRestoring, 10000));

            Assert.True(vm.IsSucceeded);
            Assert.False(vm.IsFailed);
            Assert.Equal(2, vm.Restored.Count);
        }
    }
}
