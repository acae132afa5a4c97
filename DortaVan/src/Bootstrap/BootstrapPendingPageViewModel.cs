/*
 * Adds nothing to the pending-page view model; the bootstrap service takes this exact type in its
 * constructor.
 */
using DortaVan.ViewModels;
using DortaVan.Services;

namespace DortaVan.Bootstrap
{
    public class BootstrapPendingPageViewModel : PendingPageViewModel
    {
        public BootstrapPendingPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
