/*
 * Lets the user pick options for a reset-adaptation command handed over as the navigation
 * argument, then runs that command and shows its result. OnNavigatedToAsync stores the command and
 * fills the option list from its custom options. Submit later initialises the same command with
 * the chosen options, runs it behind a loading dialog, reads its result and opens a user-message
 * popup. Submit depends on a command having arrived through OnNavigatedToAsync first.
 */
using Acr.UserDialogs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Diagnostics.Generic;
using DortaVan.Localization.Resources;
using DortaVan.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class ResetAdaptationPageViewModel : BaseOptionsPageViewModel
    {
        private readonly IUserDialogs _userDialogs;
        private IResetAdaptationCommand _resetAdaptationCommand;

        public ResetAdaptationPageViewModel(INavigationService navigationService, IUserDialogs userDialogs)
            :base(navigationService)
        {
            _userDialogs = userDialogs;
        }

        protected override async void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService)
        {
            // When no selection collection is given, the null-conditional passes null to Init
            // rather than an empty sequence.
            _resetAdaptationCommand.Init(selectedOptions?.Select(so => so.Option));

            using (_userDialogs.Loading(AppResources.Adaptions_Reset_InProgress))
            {
                await _resetAdaptationCommand.ExecuteAsync();
            }

            // The result is read only after the loading dialog has been disposed, so the popup
            // opens once the dialog is gone.
            var cmdResult = _resetAdaptationCommand.GetResult();
            await navigationService.NavigateToPopupAsync(Models.PopupType.UserMessage, new Models.UserMessageCommandResult(cmdResult));
        }

        public override Task OnNavigatedToAsync(Models.PageType previousPage, object arg)
        {
            // Any other argument type leaves the earlier command and option list as they were.
            if (arg is IResetAdaptationCommand resetAdaptationCommand)
            {
                _resetAdaptationCommand = resetAdaptationCommand;
                SetOptions(_resetAdaptationCommand.GetCustomOptions());
            }
            
            return base.OnNavigatedToAsync(previousPage, arg);
        }
    }
}
