/*
 * Drives the setup wizard's last page and the dialogs it opens through their view models and
 * commands. Each dialog edits a cloned plan, and the model sees the change only when a test
 * assigns the clone back, which stands for OK. The summary texts SetupCompleteViewModel builds
 * from the plan are checked after each edit. Tests in the shared collection run one at a time,
 * since they use the same plans and plug-ins.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;
using ObsaVio.BackupConfig;
using ObsaVio.BackupConfig.Models;
using ObsaVio.BackupConfig.ViewModels;
using ObsaVio.BackupConfig.ViewModels.Customize;
using ObsaVio.DevicePlugin;
using WDLocale;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The setup wizard's last page and the dialogs it opens, as their commands join them: the
    /// dialog's plan is handed back to the model as on OK.
    /// </summary>
    [Collection("Plans and plug-ins")]
    public class WizardTests
    {
        /// <summary>
        /// What the program does at its start: load the strings, register the pack scheme (as
        /// WPF's Application does) for the pictures' URIs.
        /// </summary>
        public WizardTests()
        {
            // xUnit builds a new instance for each test, so this setup runs before every test.
            LocaleMgr.LoadLocale("WDBackup", "DALMEVIA Backup", "WDBackup.tmx");
            // Reading the helper's static member sets it up, and that setup registers the scheme.
            Assert.Equal("pack", System.IO.Packaging.PackUriHelper.UriSchemePack);
        }

        [Fact]
        public void Schedule_PickingATriggerInstallsItInTheClone_DailyAtReadsAndWritesTheTime()
        {
            var model = new ConfigModel();
            model.BackupPlan.Schedule.Trigger = new DailyTrigger { Enabled = true, Hour = 14, Minute = 5 };

            var vm = new BackupScheduleViewModel(model.BackupPlan);
            var daily = Assert.IsType<DailyViewModel>(vm.SelectedTrigger);
            // The "t" short-time pattern in the loaded culture, so 14:05 reads as "14:05" or "2:05
            // PM" depending on that culture.
            Assert.Equal(DateTime.Today.AddHours(14).AddMinutes(5).ToString("t", new System.Globalization.CultureInfo(LocaleMgr.Instance.CultureName)), daily.At);
            // The setter parses the text into the trigger, giving Hour 7 and Minute 30.
            daily.At = "07:30";

            var trigger = Assert.IsType<DailyTrigger>(vm.Plan.Schedule.Trigger);
            Assert.Equal(7, trigger.Hour);
            Assert.Equal(30, trigger.Minute);
            // The model's plan still holds 14, so the dialog worked only on its clone.
            Assert.Equal(14, ((IDailyTrigger)model.BackupPlan.Schedule.Trigger).Hour);

            // Picking another schedule type replaces the clone's trigger with that type's trigger.
            vm.SelectedTrigger = vm.ScheduleTypes.OfType<MonthlyViewModel>().Single();
            Assert.IsType<MonthlyTrigger>(vm.Plan.Schedule.Trigger);
            model.BackupPlan = vm.Plan;
            Assert.StartsWith("Once a month at ", new SetupCompleteViewModel(model, false).BackupScheduleText);

            // The first schedule type is the hourly one, whose summary has no time in it.
            vm.SelectedTrigger = vm.ScheduleTypes.First();
            Assert.IsType<HourlyTrigger>(vm.Plan.Schedule.Trigger);
            Assert.Equal("Every hour", new SetupCompleteViewModel(model, false).BackupScheduleText);
        }

        [Fact]
        public void Customize_TicksWriteTheClonedPlan_LibrariesListTheirFolders_CloudAccountsBecomeSources()
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var name = "custom-" + Guid.NewGuid().ToString("N");
            // The trailing-separator form is how the path appears in IncludedPaths, so the
            // equality check below can match it.
            var folder = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(Path.Combine(home, name));
            Folders.Write(folder, "a.txt", "a");
            Folders.Write(folder, "b.txt", "b");
            var model = new ConfigModel();

            var vm = new BackupCustomizationViewModel(model.BackupPlan) { DialogResultTrueAction = () => { } };
            var computer = Assert.IsType<SourceCustomizationViewModel>(vm.Sources.First());
            var documents = computer.NamespaceViewModel.Items.OfType<LibraryNamespaceItemViewModel>().Single(x => x.Name == "Documents");
            // The Documents library lists the home folder among its included folders.
            Assert.Contains(home, ((IncludedFoldersViewModel)documents.ItemsViewModel).Items.Select(x => x.Path));

            documents.IsChecked = false;
            // With Documents unticked nothing is selected, so OK can't run.
            Assert.False(vm.DialogResultTrueCommand.CanExecute(null));

            var folderVm = documents.Items.OfType<FolderViewModel>().Single(x => x.Name == name);
            folderVm.IsChecked = true;
            Assert.True(vm.DialogResultTrueCommand.CanExecute(null));
            // Only the ticked folder is in the clone, and the model's plan stays the default one.
            Assert.Equal(new[] { folder }, vm.Plan.IncludedPaths);
            Assert.True(model.BackupPlan.IsDefaultPlan);

            var files = ((FilesViewModel)folderVm.ItemsViewModel).Items.Cast<FileViewModel>().ToList();
            files.Single(x => x.Name == "a.txt").IsChecked = false;
            // With one of its two files unticked, the folder's tick becomes null, the mixed state.
            Assert.Null(folderVm.IsChecked);
            Assert.True(files.Single(x => x.Name == "b.txt").IsChecked);

            // The cloud account is added on a worker thread, with its sign-in wrapper.
            var cloud = PluginManager.CloudDeviceViewModels.OfType<ICloudDeviceViewModel>().Single();
            // The wait ends once the sign-in's OK action points at the customization wrapper, or
            // fails after 10 seconds.
            Assert.True(SpinWait.SpinUntil(() => cloud.SignInViewModel.OkayAction?.Target is SignInSourceCustomizationViewModel, 10000));
            // The cloud source must be enabled, and its root expression must match the device ID
            // followed by a path character.
            Assert.Contains(vm.Plan.Sources, x => x.ID == cloud.DeviceUniqueID && x.IsEnabled && x.TransportRootExpression.IsMatch(cloud.DeviceUniqueID + "a"));

            model.BackupPlan = vm.Plan;
            Assert.Equal("Backs up " + folder, new SetupCompleteViewModel(model, false).SelectedFilesText);
        }

        [Fact]
        public void SetupCompleteText_IsTheInstallersTextOnlyWhenTheDevicePageSaysTheInstallerStartedIt()
        {
            var model = new ConfigModel();
            model.BackupPlan.Target.DeviceInfo = new DeviceInfo { Name = "USB" };

            // The instance is discarded, so the flag given here has to outlive it for the summary
            // to read it.
            new SelectDeviceViewModel(true);
            Assert.Equal("Setup is complete.", new SetupCompleteViewModel(model, false).SetupCompleteText);
            new SelectDeviceViewModel(false);
            Assert.Equal("USB is selected for your backup.", new SetupCompleteViewModel(model, false).SetupCompleteText);
        }

        [Fact]
        public void StartBackup_SavesThePlan_BacksItUp_SignalsTheInstaller()
        {
            var source = Folders.New();
            Folders.Write(source, "doc.txt", "hello");
            var model = new ConfigModel { BackupPlan = Folders.Plan(source, Folders.New() + "plan") };

            // Navigating next returns true once it has saved, backed up and signalled.
            Assert.True(new SetupCompleteViewModel(model, false).OnNavigateNext());

            Assert.Contains(BackupPlanService.GetBackupPlans(), x => x.ID == model.BackupPlan.ID);
            // The lister reports files by full path, so the expected name is the source path plus
            // the file name.
            Assert.Equal(source + "doc.txt", new Engine().GetFileLister(model.BackupPlan, 0).GetFiles(source).Single().Name);
            bool created;
            // Opens the installer's named manual-reset event, or creates it if it doesn't exist
            // yet. WaitOne(0) only checks whether it is already set, without blocking.
            using (var exit = new EventWaitHandle(false, EventResetMode.ManualReset, "BackupInstaller-EXIT-EVENT-56393B91-A12A-47F6-921B-31EAA70DE5A3", out created))
                Assert.True(exit.WaitOne(0));
        }

        /// <summary>
        /// The password as typed: the Password setter asks WPF's CommandManager, which Mono lacks.
        /// </summary>
        class TypedPassword : PasswordProtectViewModel
        {
            public TypedPassword(IBackupPlan plan, string password) : base(plan)
            {
                // Fills the backing fields directly so the setter is never called.
                _password = _passwordVerify = password;
                // OK closes through this no-op action, so the commands can run without a window.
                DialogResultTrueAction = () => { };
            }
        }

        [Fact]
        public void PasswordProtect_TheSameWordGetsAHashOfItsOwnSalt_RemoveClearsIt()
        {
            var plan = new ConfigModel().BackupPlan;
            var first = new TypedPassword(plan, "secret");
            var second = new TypedPassword(plan, "secret");
            first.SetPasswordCommand.Execute(null);
            second.SetPasswordCommand.Execute(null);

            Assert.True(first.HasPassword);
            // The same word hashes differently because each call draws its own salt.
            Assert.NotEqual(first.Plan.EncryptHash, second.Plan.EncryptHash);
            // The 96 hex characters decode to 48 bytes: a 16-byte salt followed by 32 bytes of
            // PBKDF2-SHA256 output at 100000 iterations.
            var bytes = Enumerable.Range(0, 48).Select(i => Convert.ToByte(first.Plan.EncryptHash.Substring(2 * i, 2), 16)).ToArray();
            using (var hasher = new System.Security.Cryptography.Rfc2898DeriveBytes("secret", bytes.Take(16).ToArray(), 100000, System.Security.Cryptography.HashAlgorithmName.SHA256))
                Assert.Equal(bytes.Skip(16), hasher.GetBytes(32));

            first.RemovePasswordCommand.Execute(null);
            Assert.False(first.HasPassword);
        }

        [Fact]
        public void UnlockDrive_StartsTheUnlockerAndClosesWithTrue()
        {
            var started = Folders.New() + "started";
            // When run, the script creates a marker file that proves it was started.
            var unlocker = Folders.Write(Folders.New(), "unlock.sh", "#!/bin/sh\ntouch '" + started + "'\n");
            // The script can run only once it has the execute bit.
            Process.Start("chmod", "+x " + unlocker).WaitForExit();
            bool? result = null;

            new UnlockDriveViewModel(unlocker) { DialogResultTrueAction = () => result = true }.DialogResultTrueCommand.Execute(null);

            Assert.True(result);
            // The unlocker runs on its own after the dialog closes, so the marker is polled for up
            // to 10 seconds.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(started), 10000));
        }
    }
}
