/*
 * Represents one map file of the connected car in a list, with a menu that offers file
 * information, sharing and renaming. The menu maps localized labels to actions and runs the one
 * the user picks. File information decrypts the file for the car's VIN, reads three 8-byte version
 * blocks at offsets that depend on the ECU architecture, checks the leading type byte of each
 * block and shows the three version strings. Renaming goes through the descriptor, which receives
 * the VIN and the directory path factory, and then updates the displayed Option text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.ViewModels
{
    public class MapFileItemViewModel : OptionalItemViewModel
    {
        private readonly IShareService _shareService;
        private readonly Files.ICarDirectoryPathFactory _directoryPathFactory;
        private readonly IUserDialogs _userDialogs;
        private readonly IFileDecryptor _fileDecryptor;
        private readonly Car _connectedCar;
        
        public FileDescriptor FileDescriptor { get; }
        public ICommand MiscCommand { get; }

        public MapFileItemViewModel(FileDescriptor mapFile, 
            IShareService shareService,
            Files.ICarDirectoryPathFactory directoryPathFactory,
            IUserDialogs userDialogs,
            IFileDecryptor fileDecryptor,
            Car connectedCar) : base(mapFile.ToDisplayName(connectedCar), null)
        {
            MiscCommand = new TraceableCommand(MiscMenu);
            FileDescriptor = mapFile;
            _shareService = shareService;
            _directoryPathFactory = directoryPathFactory;
            _userDialogs = userDialogs;
            _fileDecryptor = fileDecryptor;
            _connectedCar = connectedCar;
        }
        
        private async void MiscMenu()
        {
            // The labels also serve as dictionary keys, so the label that the action sheet returns
            // selects the action directly.
            var options = new[]
            {
                (Option: $"{AppResources.Misc_FileInfo}", Action: new System.Action(FileInfo)),
                (Option: $"{AppResources.Misc_Share}", Action: new System.Action(async () => await Share())),
                (Option: $"{AppResources.Misc_Rename}", Action: new System.Action(Rename))
            }.ToDictionary(x => x.Option, x => x.Action);
            
            var option = await _userDialogs.ActionSheetAsync(AppResources.Misc_Title, AppResources.Cancel, null, null, options.Keys.ToArray());
            // The cancel label is not among the keys, so choosing it runs nothing.
            if (options.ContainsKey(option))
            {
                options[option].Invoke();
            }
        }
        
        private async void Rename()
        {
            // The prompt is prefilled with the currently displayed name.
            var renameResult = await _userDialogs.PromptAsync(new PromptConfig
            {
                InputType = InputType.Name,
                OkText = AppResources.Map_Rename_Ok,
                Title = AppResources.Map_Rename_Title,
                Text = Option
            });

            // Cancelled or blank input leaves the file unchanged.
            if (renameResult.Ok && !string.IsNullOrWhiteSpace(renameResult.Text))
            {
                FileDescriptor.Rename(_connectedCar.VIN, renameResult.Text, _directoryPathFactory);
                // After a rename, Option shows the descriptor's Filename rather than the display
                // name used at construction.
                Option = FileDescriptor.Filename;
            }
        }
        
        public async Task Share()
        {
            await _shareService.Share(_connectedCar, FileDescriptor);
        }
        
        private async void FileInfo()
        {
            try
            {
                // Decryption is keyed by the car's VIN, and the decrypted bytes are indexed
                // directly below.
                var bytes = await _fileDecryptor.Decrypt(_connectedCar.VIN, FileDescriptor);
                Logger.Info("Extracting info from file");
                int btldAddress = 0;
                int swflAddress = 0;
                int swfkAddress = 0;

                // For any other architecture all three offsets stay 0, so each block is read from
                // the start of the file.
                if (_connectedCar.EcuArchitecture == "PPC")
                {
                    Logger.Info("Targeting PPC module...");
                    btldAddress = 324;
                    swflAddress = 7863822;
                    swfkAddress = 7863552;
                }
                else if (_connectedCar.EcuArchitecture == "AURIX")
                {
                    Logger.Info("Targeting Aurix module...");
                    btldAddress = 164164;
                    swflAddress = 8388110;
                    swfkAddress = 8387840;
                }
            
                byte[] bytesBtld = new byte[8];
                // Array.Copy throws if the data is shorter than the offset plus 8, and that
                // exception reaches the general catch, which only logs it.
                Array.Copy(bytes, btldAddress, bytesBtld, 0, 8);

                var btldSw = new UNI_Flash.SweVersion(bytesBtld);
                // The first byte of each block must match the expected kind, 6, 8 and 13 in turn;
                // on a mismatch the block's version string is shown in the error dialog.
                if (bytesBtld[0] != 6) // btld
                {
                    throw new DortaVanException("Could not determine btld version in provided file (" + btldSw.GetXweString() + ").");
                }
            
                byte[] bytesSwfl = new byte[8];
                Array.Copy(bytes, swflAddress, bytesSwfl, 0, 8);

                var swflSw = new UNI_Flash.SweVersion(bytesSwfl);
                if (bytesSwfl[0] != 8) // swfl
                {
                    throw new DortaVanException("Could not determine swfl version in provided file (" + swflSw.GetXweString() + ").");
                }
            
                byte[] bytesSwfk = new byte[8];
                Array.Copy(bytes, swfkAddress, bytesSwfk, 0, 8);

                var swfkSw = new UNI_Flash.SweVersion(bytesSwfk);
                if (bytesSwfk[0] != 13) // swfk
                {
                    throw new DortaVanException("Could not determine swfk version in provided file (" + swfkSw.GetXweString() + ").");
                }

                var result = $"Name: {FileDescriptor.Filename}\r\n" +
                             $"\r\n" +
                             $"SWE\r\n" +
                             $"BTLD: {btldSw.GetXweString()}\r\n" +
                             $"SWFL: {swflSw.GetXweString()}\r\n" +
                             $"SWFK: {swfkSw.GetXweString()}";
                Logger.Info(result);

                await _userDialogs.AlertAsync(result, AppResources.Misc_FileInfo, AppResources.Ok);
            }
            catch (DortaVanException ex)
            {
                // Validation failures are shown to the user; other exceptions are only logged with
                // the file's id and name.
                await _userDialogs.AlertAsync(ex.Message, AppResources.Misc_FileInfo, AppResources.Ok);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unhandled exception while checking file info {Id} {Filename}", FileDescriptor.Id, FileDescriptor.Filename);
            }
        }
    }
}
