using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using ObsaVio.BackupConfig.Models;
using ObsaVio.BackupConfig.ViewModels;
using ObsaVio.BackupRestore.ViewModels;
using ObsaVio.DeviceDiscoveryModel;
using ObsaVio.DevicePlugin;

namespace Example
{
    /// <summary>
    /// Example.exe VID PID SOURCE TARGET RESTORE: prints the name key and picture that the device
    /// plug-in gives the device VID/PID, then backs SOURCE up into TARGET as the setup wizard's
    /// last page does, and restores the newest snapshot into RESTORE.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: Example.exe VID PID SOURCE TARGET RESTORE");
                return 2;
            }

            // The host's part: register the pack scheme (as WPF's Application does), compose the
            // Plugins folder, pick the factory by its metadata.
            Console.WriteLine("pack scheme: " + PackUriHelper.UriSchemePack);
            using (var container = new CompositionContainer(new DirectoryCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins"))))
            {
                var factory = container.GetExports<IDeviceViewModelFactory, IDictionary<string, object>>("DeviceViewModelFactory")
                    .FirstOrDefault(x => (string)x.Metadata["VID"] == args[0] && (string)x.Metadata["PID"] == args[1]);
                if (factory == null)
                {
                    Console.Error.WriteLine("No plug-in for VID {0} PID {1}", args[0], args[1]);
                    return 1;
                }
                var device = factory.Value.CreateDeviceViewModel(new DeviceModel { VendorID = args[0], ProductID = args[1] });
                Console.WriteLine("device: {0} {1}", device.DeviceNameLine1, device.DeviceImageFrontFacing);
            }

            // The backup: a plan from the wizard's model, started by its last page.
            var source = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(Path.GetFullPath(args[2]));
            var model = new ConfigModel();
            var computer = model.BackupPlan.Sources.Single();
            computer.ClearSelection();
            computer.Set(new BackupFolder { Path = source, Included = true });
            model.BackupPlan.Target.ID = Path.GetFullPath(args[3]);
            model.BackupPlan.Target.Path = Path.Combine(Path.GetFullPath(args[3]), model.BackupPlan.ID);
            new SetupCompleteViewModel(model, false).OnNavigateNext();

            // The restore of the newest snapshot, through the restore dialog's progress dialog.
            var engine = new Engine();
            var restore = new RestorePlan
            {
                BackupStorePath = model.BackupPlan.Target.Path,
                BackupDateIndex = engine.ListDates(model.BackupPlan).Count() - 1,
                RestoreTo = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(Path.GetFullPath(args[4]))
            };
            restore.Source.Set(new BackupFolder { Path = source, Included = true });
            var progress = new RestoreProgressViewModel(engine, restore);
            SpinWait.SpinUntil(() => !progress.IsRestoring);
            if (progress.IsFailed)
            {
                Console.Error.WriteLine("restore failed: " + progress.Error);
                return 1;
            }
            foreach (var file in progress.Restored)
            {
                Console.WriteLine("restored: " + file);
            }
            return 0;
        }
    }
}
