using MVVM;
using WDLocale;

namespace ObsaVio.BackupConfig.ViewModels
{
    /// <summary>
    /// A page of the setup wizard.
    /// </summary>
    public interface IPageViewModel
    {
        string NextText { get; }
        bool NextEnabled { get; }
        bool HasNextPage { get; }
        bool OnNavigateNext();
        IPageViewModel NavigateNext { get; }
    }

    /// <summary>
    /// Base of the wizard's pages: Next, disabled unless a page enables it, leads to NavigateNext
    /// once OnNavigateNext has agreed.
    /// </summary>
    public abstract class BaseViewModel : ObservableObject, IPageViewModel
    {
        public virtual string NextText
        {
            get { return LocaleMgr.Instance.LookupString("NEXT_btn", "WDBackup"); }
        }

        public virtual bool NextEnabled
        {
            get { return false; }
        }

        public virtual bool HasNextPage
        {
            get { return true; }
        }

        public virtual bool OnNavigateNext()
        {
            return true;
        }

        public abstract IPageViewModel NavigateNext { get; }
    }
}
