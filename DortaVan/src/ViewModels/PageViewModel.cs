/*
 * Base for page view models: both navigation hooks complete immediately unless overridden, and
 * IsBusy is a change-notifying flag.
 */
using DortaVan.Models;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class PageViewModel : BaseViewModel
    {
        public virtual Task OnNavigatedFromAsync(PageType nextPage)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Receives the page left and a navigation argument.
        /// </summary>
        public virtual Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            return Task.CompletedTask;
        }

        bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
    }
}
