using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Commands.Diagnostics.Generic;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Shows what a module read found: the ECU's state in the heading and one SWE list at a time
    /// (the current SVK, the older SVKs, the DIF variants, and the same of the slave ECU).
    /// The argument is the read result (an unsupported car from the car page); without one the
    /// result of the last module read is shown.
    /// </summary>
    public class ReadModulePageViewModel : PageViewModel
    {
        private readonly IReadModuleCommand _readModuleCommand;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        private readonly List<(string Name, List<string> Items)> _sweLists = new List<(string, List<string>)>();
        private Car _car;
        private List<string> _ecuInformation;
        private string _ecuInfoHeadingString;
        private string _sweListNameString;
        private bool _carNotSupported;

        public ReadModulePageViewModel(IReadModuleCommand readModuleCommand, INavigationService navigationService, IUserDialogs userDialogs)
        {
            _readModuleCommand = readModuleCommand;
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            SelectSweListCommand = new TraceableCommand(SelectSweList, nameof(SelectSweList));
            SendFeedbackComand = new TraceableCommand(SendFeedback, nameof(SendFeedback));
        }

        public ICommand SelectSweListCommand { get; }

        // Spelt as the page binds it.
        public ICommand SendFeedbackComand { get; }

        public List<string> EcuInformation
        {
            get => _ecuInformation;
            private set => SetProperty(ref _ecuInformation, value);
        }

        public string EcuInfoHeadingString
        {
            get => _ecuInfoHeadingString;
            private set => SetProperty(ref _ecuInfoHeadingString, value);
        }

        public string SweListNameString
        {
            get => _sweListNameString;
            private set => SetProperty(ref _sweListNameString, value);
        }

        public bool CarNotSupported
        {
            get => _carNotSupported;
            private set
            {
                SetProperty(ref _carNotSupported, value);
                OnPropertyChanged(nameof(CanSendFeedback));
            }
        }

        public bool CanSendFeedback => CarNotSupported && _car != null;

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            var result = arg as ReadModuleCommandResult ?? _readModuleCommand.GetResult();
            _car = result?.ConnectedCar;
            _sweLists.Clear();
            if (_car?.EcuMaster != null)
            {
                AddLists(_car.EcuMaster, AppResources.ReadModule_Swe);
                if (_car.EcuSlave != null)
                    AddLists(_car.EcuSlave, AppResources.ReadModule_SlaveSwe);
            }

            EcuInfoHeadingString = _car == null ? AppResources.ReadModule_NoItems : CreateHeading(_car);
            CarNotSupported = _car?.Supported == false;
            ShowList(0);
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private void AddLists(Flasher.Services.Cars.Ecu ecu, string sweListName)
        {
            _sweLists.Add((sweListName, ecu.SweList ?? new List<string>()));
            foreach (var backup in ecu.SweBackupList ?? new List<UNI_Flash.EcuSvkHistoryItem>())
                _sweLists.Add(($"{AppResources.ReadModule_Xwe} {backup.CommandId}", backup.SweList ?? new List<string>()));
            if (ecu.DifVarianteList?.Count > 0)
                _sweLists.Add((AppResources.ReadModuleExt_DifVariante,
                    ecu.DifVarianteList.Select(d => $"{d.SweArt}: {BitConverter.ToString(d.Data ?? Array.Empty<byte>())}").ToList()));
        }

        private static string CreateHeading(Car car)
        {
            var lines = new List<string> { $"{car.Name} {car.VIN}" };
            AddEcuLines(lines, car.EcuMaster, AppResources.ReadModule_Status, AppResources.ReadModule_CALID,
                AppResources.ReadModule_CVN, AppResources.ReadModule_CustomCodeVersion);
            lines.Add($"{AppResources.ReadModule_ManufacturingDate}: {car.EcuMaster.ManufacturingDate}");
            lines.Add($"{AppResources.ReadModule_BootctrlVersion}: {car.EcuMaster.BootctrlVersion}");
            if (car.EcuSlave != null)
            {
                lines.Add(AppResources.ReadModule_FoundSlaveEcu);
                AddEcuLines(lines, car.EcuSlave, AppResources.ReadModule_SlaveStatus, AppResources.ReadModule_CALID_Slave,
                    AppResources.ReadModule_CVN_Slave, AppResources.ReadModule_CustomCodeVersion_Slave);
            }

            return string.Join(Environment.NewLine, lines);
        }

        private static void AddEcuLines(List<string> lines, Flasher.Services.Cars.Ecu ecu, string status, string calid, string cvn, string customCode)
        {
            var state = ecu.IsBootMode ? AppResources.ReadModule_Status_Bootmode
                : ecu.IsActive ? AppResources.ReadModule_Status_Unlocked : AppResources.ReadModule_Status_Locked;
            lines.Add($"{status}: {state}");
            lines.Add($"{calid}: {ecu.CALID}");
            lines.Add($"{cvn}: {ecu.CVN}");
            lines.Add($"{customCode}: {ecu.CustomCodeVersionInstalled}");
        }

        private void ShowList(int index)
        {
            if (index >= _sweLists.Count)
            {
                SweListNameString = AppResources.ReadModule_Swe;
                EcuInformation = new List<string> { AppResources.ReadModule_NoItems };
                return;
            }

            SweListNameString = _sweLists[index].Name;
            EcuInformation = _sweLists[index].Items.Count > 0 ? _sweLists[index].Items : new List<string> { AppResources.ReadModule_NoItems };
        }

        private async void SelectSweList()
        {
            if (_sweLists.Count < 2)
            {
                await _userDialogs.AlertAsync(AppResources.ReadModule_NoOtherSweLists);
                return;
            }

            var names = _sweLists.Select((l, i) => $"{i + 1}. {l.Name}").ToArray();
            var chosen = await _userDialogs.ActionSheetAsync(AppResources.ReadModule_SelectSweList, AppResources.Cancel, null, null, names);
            var index = Array.IndexOf(names, chosen);
            if (index >= 0)
                ShowList(index);
        }

        private async void SendFeedback()
        {
            await _navigationService.NavigateAsync(PageType.Feedback, new FeedbackPageNavigationArgs
            {
                SystemSubject = SystemFeedbackSubject.CarSupportRequest,
                Subject = "Car is not supported",
                Message = "I would like my car to be supported.",
                AdditionalProperties = new Dictionary<string, string>
                {
                    ["Car-Name"] = _car.Name,
                    ["Car-Engine"] = _car.EngineCode,
                    ["Car-SweList"] = string.Join(";", _car.EcuMaster?.SweList ?? new List<string>()),
                },
            });
        }
    }
}
