/*
 * Drives a restore dialog. It loads the snapshot dates of a cloned backup plan, shows the folder
 * tree of the chosen snapshot, records which folders and files the user includes in a restore
 * plan, and hands that plan to a progress dialog. Dates and file listers come from one static
 * Engine shared by all instances, on worker threads, with each call made under a lock on that
 * engine. The constructor points the static callbacks of Folder and File at this instance, so tree
 * items read and change this instance's restore plan. Choosing a snapshot clears the selection and
 * rebuilds the root folders, while searching swaps ViewModel to a SearchViewModel and cancelling
 * swaps it back.
 */
using MVVM;
using MVVM.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using ObsaVio.BackupConfig;
using ObsaVio.DevicePlugin;

namespace ObsaVio.BackupRestore.ViewModels
{
    public class RestoreViewModel : ObservableObject, IDialogResult, IDisposable
    {
        #region Public Properties

        public ICommand PreviewCommand { get; private set; }
        public ICommand SearchCommand { get; private set; }
        public ICommand CancelSearchCommand { get; private set; }

        /// <summary>
        /// Created on first read. Its can-execute check needs a snapshot and at least one included
        /// path, and it is re-run when InvalidateRequerySuggested is raised, as SetRestorePlan and
        /// GetFiles do.
        /// </summary>
        public ICommand RestoreCommand
        {
            get
            {
                if (_restoreCommand == null)
                    _restoreCommand = new RelayCommand(
                    (param) => Restore(),
                    (param) => CanExecuteRestore(param));

                return _restoreCommand;
            }
        }

        /// <summary>
        /// What the dialog body shows: the selection tree normally, and the SearchViewModel while a
        /// search is active.
        /// </summary>
        public object ViewModel { get; private set; }

        public ObservableCollection<BackupDate> Snapshots { get; set; }

        public IBackupPlan SelectedPlan { get; set; }

        private bool _isEnabled = true;

        private BackupDate _selectedSnapshot;
        /// <summary>
        /// Choosing a snapshot drops every include made for the previous one, because the plan's
        /// source selection is cleared along with the root folders.
        /// </summary>
        public BackupDate SelectedSnapshot
        {
            get { return _selectedSnapshot; }
            set
            {
                _selectedSnapshot = value;
                NotifyPropertyChanged(() => SelectedSnapshot);

                // Taken on the same lock as the GetFiles continuation, so this clear and that
                // rebuild never interleave.
                lock (selection)
                {
                    selection.rootFolders.Clear();
                    RestorePlan.Source.ClearSelection();
                }

                // Queued at ApplicationIdle so the tree is rebuilt for the new snapshot after
                // pending UI work has run.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)(() =>
                {
                    GetFiles();
                }));

                DoRefresh();
            }
        }

        /// <summary>
        /// Resets the home and users folder names to their defaults, so the first expansions after
        /// a snapshot change auto-include the user's profile folder, then fetches a lister for
        /// SelectedPlan and SnapshotIndex off the UI thread.
        /// </summary>
        protected void GetFiles()
        {
             homeFolder = defaultSelection;
             usersFolder = defaultExpand;

            // While IsBusy is true, GetSubFolder ignores expansion requests, so no folder is
            // listed from a lister that is being replaced.
            IsBusy = true;
            CommandManager.InvalidateRequerySuggested();

            FileLister lister = null;

            var task = Task.Factory.StartNew(() =>
            {
                lock (Engine)
                    lister = Engine.GetFileLister(SelectedPlan, SnapshotIndex);
            });

            // ContinueWith runs whether or not the task faulted. On a failure, lister stays null
            // and the tree is left empty.
            task.ContinueWith((antecedent) =>
            {
                lock (selection)
                {
                    FileLister = lister;

                    // A lister that could not be had leaves the tree empty.
                    var root = lister == null ? new FolderContents() : FileLister.GetFiles(string.Empty);

                    selection.rootFolders.Clear();
                    RestorePlan.Source.ClearSelection();

                    // Only folders become root items, so files at the top level of the snapshot
                    // are not shown.
                    foreach (var folder in root.Where(x => x.IsFolder))
                        selection.rootFolders.Add(new Folder(folder.Name, folder.Name, true));

                    // Selecting the first root item makes its contents show without a click.
                    var rootItem = selection.RootFolders.FirstOrDefault();

                    if (rootItem != null)
                        rootItem.IsSelected = true;

                    IsBusy = false;
                }

                // Called outside the lock so the refresh hook does not run while the selection is
                // held.
                DoRefresh();
            });
        }

        /// <summary>
        /// Cursor is derived from this flag, so both change notices are raised.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                NotifyPropertyChanged(() => IsEnabled);
                NotifyPropertyChanged(() => Cursor);
            }
        }

        public string RestoreSourceName
        {
            // The device name is looked up in the WDBackup locale table before display.
            get { return WDLocale.LocaleMgr.Instance.LookupString(SelectedPlan.Target.DeviceInfo.Name, "WDBackup"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                NotifyPropertyChanged(() => IsBusy);
            }
        }

        public IDeviceViewModel SelectedDevice { get; private set; }

        public string Title
        {
            get
            {
                return WDLocale.LocaleMgr.Instance.LookupString("RESTORE_FILES", "WDBackup");
            }
        }

        /// <summary>
        /// Returns the cursor name that matches IsEnabled.
        /// </summary>
        public string Cursor
        {
            get
            {
                if (IsEnabled)
                    return "Arrow";
                else
                    return "Wait";
            }
        }

        public Action DialogResultTrueAction { get; set; }
        public Action DialogResultFalseAction { get; set; }
        public Action DialogResultNullAction { get; set; }

        /// <summary>
        /// A static hook shared by every instance; DoRefresh calls it only when it is set.
        /// </summary>
        internal static Action Refresh;

        #endregion

        #region Private Members

        private readonly IRestorePlan RestorePlan;

        private readonly SelectionViewModel selection;
        private readonly SearchViewModel search;

        private ICommand _restoreCommand;
        private string defaultSelection;
        private string defaultExpand;

        private string homeFolder;
        private string usersFolder;

        /// <summary>
        /// The lister for the current snapshot. Each GetFiles call replaces it, and GetSubFolder
        /// locks it while listing.
        /// </summary>
        protected FileLister FileLister { get; set; }

        /// <summary>
        /// Created on first access and then shared by every instance. Each engine call in this
        /// class is made under lock(Engine).
        /// </summary>
        protected static Engine Engine
        {
            get
            {
                if (engine == null)
                    engine = new Engine();

                return engine;
            }
        }

        private static Engine engine;

        public bool CanSearch
        {
            get { return !IsSearching; }
        }

        public bool IsSearching { get; private set; }

        /// <summary>
        /// 0 when no snapshot is chosen. Otherwise it is the position that LoadBackupDates gave the
        /// date in the engine's list.
        /// </summary>
        private int SnapshotIndex
        {
            get
            {
                if (SelectedSnapshot == null)
                    return 0;
                else
                    return SelectedSnapshot.Index;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here. RestorePlan exists before the Folder and File callbacks that use it,
        /// SelectedPlan is cloned before SetVolumeDriveLetters and LoadBackupDates read it, and
        /// selection exists before LoadBackupDates can set SelectedSnapshot, which locks it.
        /// </summary>
        public RestoreViewModel(IBackupPlan plan, string _restoreFolder)
        {
            try
            {
                // Takes the parent of the user profile folder. On any failure defaultExpand stays
                // null, and no users folder is then auto-included.
                defaultExpand = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).TrimEnd(Path.DirectorySeparatorChar)));
            }
            catch (Exception)
            {
            }

            IsEnabled = true;
            // Stays true until the first GetFiles continuation finishes.
            IsBusy = true;

            RestorePlan = new RestorePlan();
            RestorePlan.BackupStorePath = plan.Target.Path;

            // A null or empty folder leaves RestoreTo as RestorePlan sets it.
            if (!string.IsNullOrEmpty(_restoreFolder))
                RestorePlan.RestoreTo = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(_restoreFolder);

            // If the plugin doesn't provide a secondary name we don't want to show a dash (-)
            if (!string.IsNullOrEmpty(plan.Target.DeviceInfo.Name2))
                RestorePlan.DeviceFriendlyName = WDLocale.LocaleMgr.Instance.LookupString(plan.Target.DeviceInfo.Name, "WDBackup") + " " +
                                           WDLocale.LocaleMgr.Instance.LookupString(plan.Target.DeviceInfo.Name2, "WDBackup");
            else
                RestorePlan.DeviceFriendlyName = WDLocale.LocaleMgr.Instance.LookupString(plan.Target.DeviceInfo.Name, "WDBackup");

            Folder.IsIncluded = IsIncludedUI;
            Folder.GetSubFolders = GetSubFolder;
            Folder.OnFolderExpanded = OnFolderExpanded;
            Folder.SetRestorePlan = SetRestorePlan;

            File.IsIncluded = IsIncludedUI;
            File.SetRestorePlan = SetRestorePlan;

            Snapshots = new ObservableCollection<BackupDate>();
            SelectedPlan = Backup.BackupServices.BackupPlanService.Clone(plan);

            // A clone with no included path has the backup store path included on each source, so
            // the plan given to the engine names at least that path.
            if (SelectedPlan.IncludedPaths.Count() == 0)
            {
                foreach (IBackupSource source in SelectedPlan.Sources)
                {
                    source.Set(new BackupFolder { Path = RestorePlan.BackupStorePath, Included = true });
                }
            }

            SetVolumeDriveLetters();

            selection = new SelectionViewModel();

            LoadBackupDates();

            // Define commands

            PreviewCommand = new RelayCommand<IRestoreItem>((param) => Preview(param));
            selection.PreviewCommand = PreviewCommand;
            SearchCommand = new RelayCommand<string>((param) => Search(param));
            CancelSearchCommand = new RelayCommand((param) => CancelSearch());

            search = new SearchViewModel();

            ViewModel = selection;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills the static SourcePathConverter map from the plan's metadata and takes the profile
        /// folder name as defaultSelection. On an error both are left as they were, so
        /// defaultSelection may stay null.
        /// </summary>
        private void SetVolumeDriveLetters()
        {
            try
            {
                // Because the API returns drive letters in the storage media relative to the
                // system that it's running on, not the current system, we need a mapping of
                // volume GUIDs to drive letters. The metadata file provides us with that data.
                //
                var metadata = PluginManager.CredentialsService.GetMetadata(SelectedPlan);

                // The metadata provides a GUID to drive letter mapping.
                foreach (var volume in metadata.Volumes)
                {
                    // The first value stored for a key wins, so entries added by earlier dialogs
                    // are kept.
                    if (!Converters.SourcePathConverter.VolumeToDriveLetter.ContainsKey(volume.Value))
                        Converters.SourcePathConverter.VolumeToDriveLetter[volume.Value] = volume.Key;
                }

                defaultSelection = metadata.UserProfile;
            }
            catch (Exception x)
            {
                Console.Error.WriteLine(x.Message);
            }
        }

        /// <summary>
        /// Folders are looked up by path with a null name, and files by path and name. The plan's
        /// three-valued answer is returned unchanged.
        /// </summary>
        private bool? IsIncludedUI(IRestoreItem item)
        {
            if (item is Folder)
                return RestorePlan.IsIncludedForUI(item.Path, null);

            return RestorePlan.IsIncludedForUI(item.Path, item.Name);
        }

        /// <summary>
        /// After a manual expansion, automatic inclusion of the home and users folders stops.
        /// </summary>
        private void OnFolderExpanded()
        {
            homeFolder = null;
            usersFolder = null;
        }

        /// <summary>
        /// Writes one include or exclude into RestorePlan. A null include counts as false, so a
        /// null from a tree item records the item as excluded.
        /// </summary>
        private void SetRestorePlan(IRestoreItem item, bool? include)
        {
            try
            {

                var bInclude = false;

                if (include.HasValue)
                    bInclude = include.Value;

                if (item is Folder)
                {
                    RestorePlan.Source.Set(new BackupFolder { Path = item.Path, Included = bInclude });
                }
                else
                    RestorePlan.Source.Set(new BackupFile { Path = item.Path, Name = item.Name, Included = bInclude });

                // Posted at Send priority so the Restore button's enabled state is re-checked
                // right away.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }), System.Windows.Threading.DispatcherPriority.Send);
            }
            catch (Exception x)
            {
                Console.Error.WriteLine(x.Message);
            }
            finally
            {
                // Runs in finally, so the refresh hook fires even when Set throws.
                DoRefresh();
            }
        }

        /// <summary>
        /// Numbers the engine's dates in their engine order, then reverses them so the last one is
        /// listed first. For three dates, the indexes are 0, 1 and 2, the list shows 2, 1, 0, and
        /// index 2 is selected, which triggers GetFiles.
        /// </summary>
        private void LoadBackupDates()
        {
            try
            {
                var task = Task<IEnumerable<BackupDate>>.Factory.StartNew(() =>
                {
                    lock (Engine)
                    {
                        return Engine.ListDates(SelectedPlan).Select((x, i) => new BackupDate() { Date = x, Index = i }).Reverse();
                    }
                });

                task.ContinueWith((antecedent) =>
                {
                    // On a fault, Snapshots stays empty, no snapshot is selected, and IsBusy keeps
                    // the value the constructor gave it.
                    if (antecedent.IsFaulted)
                    {
                        Console.WriteLine("LoadBackupDates error {0}", antecedent.Exception.ToString());
                        return;
                    }

                    // Snapshots is bound to the UI, so it is filled on the dispatcher.
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (Action)(() =>
                    {
                        foreach (var snapshot in task.Result)
                            Snapshots.Add(snapshot);

                        this.SelectedSnapshot = Snapshots.FirstOrDefault();
                    }));
                });
            }
            catch (Exception x)
            {
                Console.WriteLine("LoadBackupDates error {0}", x.ToString());
            }
        }

        /// <summary>
        /// Called through Folder.GetSubFolders to fill a folder being expanded. It lists f.Path and
        /// adds subfolders and files, and it does nothing while IsBusy is set.
        /// </summary>
        private void GetSubFolder(Folder f)
        {
            if (IsBusy)
                return;

            lock (FileLister)
            {
                var contents = FileLister.GetFiles(f.Path);

                foreach (var folder in contents)
                {
                    if (folder.IsFolder)
                    {
                        var bInclude = false;

                        // Only the first subfolder matching usersFolder gets true, because the
                        // name is cleared at once.
                        if (usersFolder != null && String.Equals(folder.Name, usersFolder) == true)
                        {
                            bInclude = true;
                            usersFolder = null;
                        }
                        else if (homeFolder != null && String.Equals(folder.Name, homeFolder))
                            bInclude = true;

                        var subFolder = new Folder(folder.Name, null, bInclude);
                        f.SubFolders.Add(subFolder);

                        // A subfolder matching homeFolder is also included in RestorePlan, and the
                        // name is then cleared so no later match is included.
                        if (homeFolder != null && String.Equals(folder.Name, homeFolder))
                        {
                            SetRestorePlan(subFolder, true);
                            homeFolder = null;
                        }
                    }
                    else
                    {
                        // Each file keeps the snapshot index so a preview restores it from the
                        // same snapshot.
                        f.Files.Add(new File(folder.Name, SnapshotIndex));
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new lister for each call under the engine lock, so search can list any path in
        /// any snapshot without touching FileLister.
        /// </summary>
        private ManifestDedupEngineDotNet.FolderContents List(string path, int index)
        {
            lock (Engine)
                return Engine.GetFileLister(SelectedPlan, index).GetFiles(path);
        }

        /// <summary>
        /// Restores one file into the temp folder with a separate preview plan, then opens it with
        /// its default handler if it is there. For an item path ending in a folder named Letters
        /// with a separator, the file is looked for at &lt;temp&gt;\Letters\&lt;name&gt;.
        /// </summary>
        private void BackgroundPreview(IRestoreItem param)
        {
            // Set from a pool thread. GetSubFolder ignores expansions until it is cleared.
            IsBusy = true;
            String path = null;

            try
            {
                path = System.IO.Path.GetTempPath();

                // Set up to restore specifically what we want here
                var restorePlan = new RestorePlan() { IsPreview = true };
                restorePlan.RestoreTo = ObsaVio.Backup.Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(path);
                restorePlan.Source.Set(new BackupFile { Path = param.Path, Name = param.Name, Included = true });
                restorePlan.BackupStorePath = this.RestorePlan.BackupStorePath;
                restorePlan.BackupDateIndex = param.SnapshotIndex;

                lock (Engine)
                    Engine.PerformRestore(restorePlan);

                // Restore will have put it in a folder named by the drive letter of the restore target,
                // or a timestamp
                var volume = Path.GetFileName(param.Path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

                var filename = System.IO.Path.Combine(path, volume, param.Name);

                if (System.IO.File.Exists(filename))
                    Process.Start(filename);
            }
            catch (Exception x)
            {
                Console.Error.WriteLine(x.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs the preview off the UI thread.
        /// </summary>
        private void Preview(IRestoreItem param)
        {
            Task.Factory.StartNew(() => BackgroundPreview(param));
        }

        /// <summary>
        /// Stamps the chosen snapshot index on the plan and shows a progress dialog that shares the
        /// static engine.
        /// </summary>
        private void Restore()
        {
            try
            {
                RestorePlan.BackupDateIndex = SnapshotIndex;
                var viewModel = new RestoreProgressViewModel(Engine, RestorePlan);
                DialogService.Show(viewModel);
            }
            catch (Exception x)
            {
                Console.Error.WriteLine(x.ToString());
            }
            finally
            {
                // The static File callbacks are pointed back at this instance whether or not
                // showing the dialog succeeded.
                File.IsIncluded = IsIncludedUI;
                File.SetRestorePlan = SetRestorePlan;
            }
        }

        private bool CanExecuteRestore(object o)
        {
            // Enumerates IncludedPaths on each query and enables restore only when it yields at
            // least one path.
            return SelectedSnapshot != null && RestorePlan.IncludedPaths != null && RestorePlan.IncludedPaths.ToList().Count != 0;
        }

        /// <summary>
        /// Signals the running walk to stop and puts the selection tree back in the dialog body.
        /// </summary>
        private void CancelSearch()
        {
            search.CancelSearch();
            IsSearching = false;
            ViewModel = selection;

            NotifyPropertyChanged(() => CanSearch);
            NotifyPropertyChanged(() => IsSearching);
            NotifyPropertyChanged(() => ViewModel);
        }

        private void Search(string param)
        {
            // Empty or null text is ignored and leaves the current view in place.
            if (string.IsNullOrEmpty(param))
                return;

            IsSearching = true;
            ViewModel = search;

            // Searches the current snapshot, with List used to read each folder.
            search.SearchFor(param, SnapshotIndex, (path, index) => List(path, index));

            NotifyPropertyChanged(() => CanSearch);
            NotifyPropertyChanged(() => IsSearching);
            NotifyPropertyChanged(() => ViewModel);
        }

        private void DoRefresh()
        {
            // Does nothing when no hook is set.
            if (Refresh != null)
                Refresh();
        }

        #endregion

        #region ~RestoreViewModel
        ~RestoreViewModel() { this.Dispose(false); }
        #endregion

        #region Implements IDisposable
        /// <summary>
        /// Dispose() and the finalizer both go through Dispose(bool), which only marks the instance
        /// once as disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private bool IsDisposed { set; get; }

        public void Dispose(bool isDisposing)
        {
            if (!this.IsDisposed)
            {
                IsDisposed = true;
            }
        }

        #endregion
    }
}
