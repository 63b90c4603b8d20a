/*
 * Represents one file as a checkable node whose state lives outside it: reading IsChecked asks the
 * injected inclusion function, and writing it calls the injected include or exclude action, then
 * raises the change and runs the shared refresh action.
 */
using System;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using ObsaVio.BackupConfig.ViewModels.Customize.Interfaces;
using MVVM;

namespace ObsaVio.BackupConfig.ViewModels.Customize
{
    public class FileViewModel :
        ObservableObject,
        IFileViewModel
    {
        private readonly Func<IItem, bool?> IsIncludedFunc;
        private readonly Action<IItem> IncludeAction;
        private readonly Action<IItem> ExcludeAction;
        private readonly Action RefreshAction;
        private readonly IFile File;

        public string Name
        {
            get { return File.Name; }
        }

        public bool IsExpanded
        {
            get; set;
        }

        #region IFileViewModel
        public virtual bool? IsChecked
        {
            get
            {
                // A null from the function passes through as the indeterminate state; with no
                // function the file reads as unchecked.
                return IsIncludedFunc != null ? IsIncludedFunc.Invoke(File) : false;
            }
            set
            {
                // Setting null changes nothing in the plan but still raises the notification and
                // runs the refresh, so the view re-reads the state from the inclusion function.
                if (value.HasValue)
                {
                    if (value.Value && IncludeAction != null)
                    {
                        IncludeAction.Invoke(File);
                    }
                    if (!value.Value && ExcludeAction != null)
                    {
                        ExcludeAction.Invoke(File);
                    }
                }
                NotifyPropertyChanged(() => IsChecked);
                if (RefreshAction != null)
                {
                    RefreshAction.Invoke();
                }
            }
        }
        #endregion IFileViewModel

        public FileViewModel(IFile file, Func<IItem, bool?> isIncludedFunc, Action<IItem> includeAction, Action<IItem> excludeAction, Action refreshAction)
        {
            File = file;
            IsIncludedFunc = isIncludedFunc;
            IncludeAction = includeAction;
            ExcludeAction = excludeAction;
            RefreshAction = refreshAction;
        }
    }
}
