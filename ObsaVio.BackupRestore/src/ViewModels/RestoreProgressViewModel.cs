/*
 * Starts the restore as soon as it is constructed and reports it through three flags that the
 * dialog's commands test. Start runs the engine on a task while holding a lock on the engine. The
 * task then sets IsSucceeded, or sets Error and IsFailed, and finally clears IsRestoring. These
 * flags are set off the UI thread, so they notify through the dispatcher. Cancel, close and
 * error-close only invoke the dialog-result actions that the dialog assigns, and retry runs Start
 * again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ManifestDedupEngineDotNet;
using MVVM;
using ObsaVio.Backup;

namespace ObsaVio.BackupRestore.ViewModels
{
    /// <summary>
    /// Runs a restore on a worker thread and shows it: running, succeeded with the files restored,
    /// or failed with its error, when it can be tried again.
    /// </summary>
    public class RestoreProgressViewModel : ObservableObject, IDialogResult
    {
        private readonly Engine engine;
        private readonly IRestorePlan plan;
        /// <summary>
        /// Replaced on every Start, so CancelCommand cancels whichever run is current.
        /// </summary>
        private CancellationTokenSource cancel;
        private bool isRestoring;
        private bool isSucceeded;
        private bool isFailed;
        private ICommand _cancelCommand;
        private ICommand _closeCommand;
        private ICommand _errorRetryCommand;
        private ICommand _errorCloseCommand;

        public RestoreProgressViewModel(Engine engine, IRestorePlan plan)
        {
            this.engine = engine;
            this.plan = plan;
            Start();
        }

        public string Title
        {
            get { return "RESTORE_FILES"; }
        }

        public string DeviceFriendlyName
        {
            get { return plan.DeviceFriendlyName; }
        }

        public bool IsRestoring
        {
            get { return isRestoring; }
            private set
            {
                isRestoring = value;
                DispatcherNotifyPropertyChanged(() => IsRestoring);
            }
        }

        public bool IsSucceeded
        {
            get { return isSucceeded; }
            private set
            {
                isSucceeded = value;
                DispatcherNotifyPropertyChanged(() => IsSucceeded);
            }
        }

        public bool IsFailed
        {
            get { return isFailed; }
            private set
            {
                isFailed = value;
                DispatcherNotifyPropertyChanged(() => IsFailed);
            }
        }

        public string Error { get; private set; }

        /// <summary>
        /// The local paths of the files restored.
        /// </summary>
        public IList<string> Restored { get; private set; }

        public Action DialogResultTrueAction { get; set; }
        public Action DialogResultFalseAction { get; set; }
        public Action DialogResultNullAction { get; set; }

        /// <summary>
        /// Stops the restore before its next file, and closes.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // The command is built once and cached. CanExecute keeps it disabled unless a
                // restore is running and DialogResultFalseAction has been assigned, so the
                // handler's call to that action has a target.
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(param =>
                {
                    // This only signals the token and closes the dialog at once. The worker keeps
                    // running until the engine observes the token. An OperationCanceledException
                    // that the engine raises is swallowed below, which leaves neither IsSucceeded
                    // nor IsFailed set.
                    cancel.Cancel();
                    DialogResultFalseAction();
                },
                param => IsRestoring && DialogResultFalseAction != null));
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(param => DialogResultTrueAction(),
                    param => IsSucceeded && DialogResultTrueAction != null));
            }
        }

        public ICommand ErrorRetryCommand
        {
            get
            {
                // Allowed only after a failure. Start clears IsFailed and sets IsRestoring before
                // the new task begins.
                return _errorRetryCommand ?? (_errorRetryCommand = new RelayCommand(param => Start(), param => IsFailed));
            }
        }

        public ICommand ErrorCloseCommand
        {
            get
            {
                return _errorCloseCommand ?? (_errorCloseCommand = new RelayCommand(param => DialogResultFalseAction(),
                    param => IsFailed && DialogResultFalseAction != null));
            }
        }

        private void Start()
        {
            cancel = new CancellationTokenSource();
            var token = cancel.Token;
            IsFailed = false;
            IsRestoring = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The lock makes runs that share this engine instance take turns. Restored is
                    // assigned before IsSucceeded raises its notification, so bindings already see
                    // the list.
                    lock (engine)
                        Restored = engine.PerformRestore(plan, token);
                    IsSucceeded = true;
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception x)
                {
                    Error = x.Message;
                    // Error's setter raises no notification, so it is raised here, before IsFailed
                    // changes.
                    DispatcherNotifyPropertyChanged(() => Error);
                    IsFailed = true;
                }
                finally
                {
                    // Being in finally, this clears IsRestoring on every ending, cancelled runs
                    // included. A caller that spin-waits on IsRestoring relies on that.
                    IsRestoring = false;
                }
            });
        }
    }
}
