/*
 * Supplies the preferences part of the display page; navigation and submit return already
 * completed tasks and Defaults does nothing, so none of them changes state.
 */
using DortaVan.Models;
using System.Threading.Tasks;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerDisplayPreferencesViewModel : BaseViewModel
    {
        public Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            return Task.CompletedTask;
        }

        public Task SubmitAsync()
        {
            return Task.CompletedTask;
        }

        public void Defaults()
        {
        }
    }
}
