/*
 * Shows an action sheet with a localized title and cancel button that lists the given map options,
 * and returns the text the user picks.
 */
using System.Threading.Tasks;

using DortaVan.Flasher.Services.Cars;
using DortaVan.Localization.Resources;

namespace DortaVan.Services
{
    public class MapToFlashResolver : IMapToFlashResolver
    {
        private readonly INavigationService _navigationService;
        public MapToFlashResolver(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        public async Task<string> Resolve(params string[] options)
        {
            return await _navigationService.DisplayActionSheet(AppResources.Flash_Msg_ChooseMap, AppResources.Cancel, options);
        }
    }
}
