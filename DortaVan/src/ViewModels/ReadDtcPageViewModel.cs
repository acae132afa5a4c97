using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Diagnostics.Generic;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Reads the car's fault codes when the page opens; ClearDtcCommand clears them and reads again.
    /// </summary>
    public class ReadDtcPageViewModel : PageViewModel
    {
        private readonly IReadDtcCommand _readDtcCommand;
        private readonly IClearDtcCommand _clearDtcCommand;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        private IReadOnlyList<DtcCode> _codes;

        public ReadDtcPageViewModel(IReadDtcCommand readDtcCommand, IClearDtcCommand clearDtcCommand,
            INavigationService navigationService, IUserDialogs userDialogs)
        {
            _readDtcCommand = readDtcCommand;
            _clearDtcCommand = clearDtcCommand;
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            ClearDtcCommand = new TraceableCommand(ClearDtc, nameof(ClearDtc));
        }

        public ICommand ClearDtcCommand { get; }

        public IReadOnlyList<DtcCode> Codes
        {
            get => _codes;
            private set => SetProperty(ref _codes, value);
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            await base.OnNavigatedToAsync(previousPage, arg);
            await ReadAsync();
        }

        private async Task ReadAsync()
        {
            CommandResult result;
            using (_userDialogs.Loading(AppResources.ReadDtc_InProgress))
            {
                try
                {
                    await _readDtcCommand.ExecuteAsync();
                    var dtcResult = _readDtcCommand.GetResult();
                    result = dtcResult;
                    Codes = dtcResult?.Codes ?? Array.Empty<DtcCode>();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Reading DTC failed");
                    result = new CommandResult($"{ex.GetType().Name}({ex.Message})", CommandResultType.Error);
                }
            }

            if (result == null || result.Result == CommandResultType.Error)
            {
                await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                    new UserMessageCommandResult(result ?? new CommandResult(AppResources.Flash_Msg_CouldNotReadDTC, CommandResultType.Error)));
            }
        }

        private async void ClearDtc()
        {
            using (_userDialogs.Loading(AppResources.ClearDtc_InProgress))
            {
                await _clearDtcCommand.ExecuteAsync();
            }

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(_clearDtcCommand.GetResult()));
            await ReadAsync();
        }
    }
}
