/*
 * Searches a snapshot's file listing on a thread-pool thread and adds each folder or file whose
 * leaf name contains the pattern, ignoring case, to SearchResults on the dispatcher. Two
 * manual-reset events coordinate the work: SearchingEvent is set while a walk runs, and
 * CancelSearchEvent asks it to stop. syncRoot serialises the walks, so a queued search starts only
 * once the previous one has left the lock. HasResults and NoResults are worked out again from the
 * result count when each walk ends.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading;
using ManifestDedupEngineDotNet;
using MVVM;

namespace ObsaVio.BackupRestore.ViewModels
{
    public class SearchViewModel : ObservableObject
    {
        private bool _noResults;
        private bool _hasResults;
        private bool _isSearching;

        /// <summary>
        /// Before any search, HasResults is true and NoResults is false.
        /// </summary>
        public SearchViewModel()
        {
            syncRoot = new Object();
            this.CancelSearchEvent = new ManualResetEvent(false);
            this.SearchingEvent = new ManualResetEvent(false);
            this.SearchResults = new ObservableCollection<IRestoreItem>();
            this.NoResults = false;
            this.HasResults = true;
            this.IsSearching = false;
        }

        public ObservableCollection<IRestoreItem> SearchResults { get; private set; }

        public bool NoResults
        {
            get { return _noResults; }
            set
            {
                _noResults = value;
                DispatcherNotifyPropertyChanged(() => NoResults);
            }
        }

        public bool HasResults
        {
            get { return _hasResults; }
            set
            {
                _hasResults = value;
                DispatcherNotifyPropertyChanged(() => HasResults);
            }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                _isSearching = value;
                DispatcherNotifyPropertyChanged(() => IsSearching);
            }
        }

        private void OnSearch(string pattern, int index, Func<string, int, FolderContents> list, string current)
        {
            // WaitOne(0) checks for cancellation without blocking. The walk is depth first; each
            // entry whose leaf name holds the pattern is added on the dispatcher.
            if (!CancelSearchEvent.WaitOne(0))
                foreach (var entry in list(current, index))
                {
                    // For an entry named Docs\Letters\ the trim gives Docs\Letters, and the leaf
                    // name is Letters. Folders are searched further whether or not their own name
                    // matched.
                    var name = System.IO.Path.GetFileName(entry.Name.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar));
                    if (name.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0 && !CancelSearchEvent.WaitOne(0))
                    {
                        IRestoreItem item = entry.IsFolder ? (IRestoreItem)new Folder(entry.Name, null, false) : new File(entry.Name, index);
                        // Invoke waits until the item is added, so results appear in walk order.
                        Dispatcher.Invoke(() => SearchResults.Add(item));
                    }
                    if (entry.IsFolder)
                        OnSearch(pattern, index, list, entry.Name);
                }
        }

        /// <summary>
        /// Entry point of the queued work item. The lock makes a second queued search wait until
        /// this one has finished.
        /// </summary>
        private void OnSearch(object state)
        {
            lock (syncRoot)
            {
                try
                {
                    // Set inside the lock, so SearchFor sees it only for the walk that is actually
                    // running.
                    this.SearchingEvent.Set();

                    HasResults = true;
                    NoResults = false;

                    // The state is the tuple of pattern, snapshot index and list function built by
                    // SearchFor.
                    var t = state as System.Tuple<string, int, Func<string, int, FolderContents>>;
                    var pattern = t.Item1;
                    var index = t.Item2;
                    var list = t.Item3;

                        OnSearch(pattern, index, list, String.Empty);

                }
                catch (Exception x)
                {
                    Console.Error.WriteLine(x.Message);
                }
                finally
                {
                    // These steps are in finally, so the event and the result flags are reset
                    // after a cancel or an error too.
                    this.SearchingEvent.Reset();
                    this.IsSearching = false;

                    MVVM.ObservableObject.Dispatcher.Invoke(() =>
                    {
                        // Worked out on the dispatcher from the final result count.
                        this.HasResults = this.SearchResults.Count > 0;
                        this.NoResults = !this.HasResults;
                    });
                }
            }
        }

        public void SearchFor(string pattern, int index, Func<string, int, FolderContents> listFunc)
        {
            // A running search is asked to stop and given up to 5 seconds to end. The new search
            // is queued even if it has not finished.
            if (SearchingEvent.WaitOne(0))
            {
                CancelSearchEvent.Set();
                SpinWait.SpinUntil(() => !SearchingEvent.WaitOne(0), 5000);
            }

            // Clearing before the cancel reset means the new walk starts with an empty list and is
            // not stopped at once by the old request.
            SearchResults.Clear();
            CancelSearchEvent.Reset();

            System.Threading.ThreadPool.QueueUserWorkItem(OnSearch, new System.Tuple<string, int, Func<string, int, FolderContents>>(pattern, index, listFunc));
        }

        /// <summary>
        /// Only sets the event. The walk checks it before listing each folder and before each add.
        /// </summary>
        public void CancelSearch()
        {
            CancelSearchEvent.Set();
        }

        /// <summary>
        /// Once set, it stays set until the next SearchFor resets it.
        /// </summary>
        private ManualResetEvent CancelSearchEvent;
        private ManualResetEvent SearchingEvent;

        private Object syncRoot;
    }
}
