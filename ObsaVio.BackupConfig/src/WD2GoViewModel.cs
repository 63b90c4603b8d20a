/*
 * Wizard page view model whose Next is always enabled and always accepted. Its NavigateNext
 * returns null.
 */
namespace ObsaVio.BackupConfig.ViewModels
{
    public class WD2GoViewModel : BaseViewModel
    {
        /// <summary>
        /// View model supplied at construction and held for this page's lifetime.
        /// </summary>
        private readonly BaseViewModel Model;

        public WD2GoViewModel(BaseViewModel model)
        {
            Model = model;
        }

        public override bool NextEnabled
        {
            get { return true; }
        }

        public override bool OnNavigateNext()
        {
            return true;
        }

        public override IPageViewModel NavigateNext
        {
            get { return null; }
        }
    }
}
