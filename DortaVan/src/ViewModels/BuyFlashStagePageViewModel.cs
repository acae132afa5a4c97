/*
 * Presents one flash allowance item for the connected car and lets the user either redeem it or
 * start flashing it. OnNavigatedToAsync stores the item passed as the navigation argument and
 * loads the connected car. It then builds the stage description and the product links and raises a
 * change for every property. Submit, bound to SubmitCommand, branches on the item's IsBought,
 * Redeemable and Flashable flags. Redemption runs validation and the redeem call on a background
 * task and returns to the main thread for dialogs. Flashing resolves a stage-specific command and
 * navigates to the custom map, warning, stage versions or custom code versions page, or to a
 * feedback page when stock files, stages or custom code versions are lacking.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.CustomCode;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.Purchases.Validator;
using DortaVan.Helpers;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
   public class BuyFlashStagePageViewModel : PageViewModel
   {
      private readonly IDCANService _dCANService;
      private readonly IRedeemPurchaseValidator _redeemPurchaseValidator;
      private readonly IAppContext _appContext;
      private readonly IFilesService _filesService;
      private readonly INavigationService _navigationService;
      private readonly IPurchaseItemService _purchaseItemService;
      private readonly ICarsService _carsService;
      private readonly ICarCompatabilityService _carCompatabilityService;
      private readonly IUserDialogs _userDialogs;
      private readonly IRestoreBackupCommand _restoreBackupCommand;
      private readonly IStageDescriptionFactory _stageDescriptionFactory;
      private readonly IPurchaseService _purchaseService;

      /// <summary>
      /// Read from the dongle service on navigation and read again before redeeming and flashing;
      /// the flasher license check in Submit and GetMissingStagesAsync use it without reading it
      /// again, so they rely on the earlier read.
      /// </summary>
      private Car _connectedCar;
      /// <summary>
      /// Starts as an empty item so the bound properties computed from it can be read before
      /// navigation supplies the real one.
      /// </summary>
      private FlashAllowanceItem _flashAllowanceItem = new FlashAllowanceItem();
      private bool _commandVisible;
      /// <summary>
      /// SetIncludedInProduct assigns this field directly, without notification, so the UI sees the
      /// new collection only through the OnPropertyChanged(null) at the end of navigation.
      /// </summary>
      private ObservableCollection<ProductLinkViewModel> _includedInProducts = new ObservableCollection<ProductLinkViewModel>();

      public StageDescription StageDescription { get; set; }

      public ICommand OpenProductPageCommand { get; }
      public ICommand SubmitCommand { get; }
      public ICommand DownloadAndShareStockMapCommand { get; }

      public bool CommandVisible { get => _commandVisible; private set => this.SetProperty(ref _commandVisible, value); }
      public bool IsBought => _flashAllowanceItem.IsBought;
      /// <summary>
      /// Product links are offered only for items not yet bought and only outside the China retail
      /// mode.
      /// </summary>
      public bool CanOpenProductPage => !_flashAllowanceItem.IsBought && _appContext.RetailMode != RetailModeEnum.China;
      /// <summary>
      /// True only for Stock stage items, which are the ones the stock map share command applies
      /// to.
      /// </summary>
      public bool CanDownloadStage => _flashAllowanceItem.Stage == StageType.Stock;
      public ObservableCollection<ProductLinkViewModel> IncludedInProducts { get => _includedInProducts; private set => this.SetProperty(ref _includedInProducts, value); }

      public BuyFlashStagePageViewModel(INavigationService navigationService,
         IPurchaseItemService purchaseItemService,
         IDCANService dCANService,
         IRedeemPurchaseValidator redeemPurchaseValidator,
         IAppContext appContext,
         IFilesService filesService,
         ICarsService carsService,
         ICarCompatabilityService carCompatabilityService,
         IUserDialogs userDialogs,
         IRestoreBackupCommand restoreBackupCommand,
         IStageDescriptionFactory stageDescriptionFactory,
         IFlashCarAllowanceService flashCarAllowanceService,
         IPurchaseService purchaseService,
         ShareStockMapCommand shareStockMapCommand)
      {
         _navigationService = navigationService;
         _purchaseItemService = purchaseItemService;
         _dCANService = dCANService;
         _redeemPurchaseValidator = redeemPurchaseValidator;
         _appContext = appContext;
         _filesService = filesService;
         _carsService = carsService;
         _carCompatabilityService = carCompatabilityService;
         _userDialogs = userDialogs;
         _restoreBackupCommand = restoreBackupCommand;
         _stageDescriptionFactory = stageDescriptionFactory;
         _purchaseService = purchaseService;

         // Each command is wrapped in a TraceableCommand under a name; OpenProductPage receives
         // the command parameter.
         SubmitCommand = new TraceableCommand(async () => await Submit(), "Submit");
         OpenProductPageCommand = new TraceableCommand(async x => await OpenProductPage(x), "OpenProductPage");
         // The stock map share command comes in from the constructor ready-made and is exposed as
         // is.
         DownloadAndShareStockMapCommand = shareStockMapCommand;
      }

      private async Task OpenProductPage(object link)
      {
         // Only string parameters are opened as URLs; any other parameter, including null, is
         // ignored.
         if (link is string url)
            await Launcher.OpenAsync(url);
      }

      public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
      {
         // Arguments of any other type leave the previous item and car in place, and the base
         // handler still runs.
         if (arg is FlashAllowanceItem flashAllowanceItem)
         {
            _flashAllowanceItem = flashAllowanceItem;
            // Visibility depends only on the item, so it is set before any awaited call.
            SetCommandVisible();
            _connectedCar = await _dCANService.GetConnectedCar();
            // Both the description and the product links depend on the car, so the car is fetched
            // first.
            await SetStageDescription(_connectedCar);
            SetIncludedInProduct(_connectedCar);
            // A null property name notifies every binding at once, which covers the computed
            // properties and the fields set above without notification.
            OnPropertyChanged(null);
         }

         await base.OnNavigatedToAsync(previousPage, arg);
      }

      private void SetCommandVisible()
      {
         // Hidden only when the item is bought but not flashable, e.g. IsBought=true,
         // Flashable=false gives false, while IsBought=false gives true whatever Flashable is.
         CommandVisible = !_flashAllowanceItem.IsBought || _flashAllowanceItem.Flashable;
      }

      private void SetIncludedInProduct(Car car)
      {
         // For each SKU of the item, takes the first car product with that SKU; SKUs with no
         // matching product, or a car with no products, drop out, and order follows ProductSkus.
         var links = _flashAllowanceItem.ProductSkus
            .Select(x => car.Products?.Items?.FirstOrDefault(d => d.ProductSku == x))
            .Where(x => x != null)
            .Select(x => new ProductLinkViewModel(x));

         _includedInProducts = new ObservableCollection<ProductLinkViewModel>(links);
      }

      private async Task SetStageDescription(Car car)
      {
         StageDescription = await _stageDescriptionFactory.CreateAsync(car, _flashAllowanceItem);
      }

      /// <summary>
      /// Decision table: unbought and redeemable goes to redeeming; unbought otherwise shows the
      /// buy-license alert; bought and flashable checks for a flasher license and then flashes;
      /// bought and not flashable shows the already-purchased alert.
      /// </summary>
      public async Task Submit()
      {
         if (!_flashAllowanceItem.IsBought && _flashAllowanceItem.Redeemable)
         {
            await RedeemItem();
            return;
         }
         else if (!_flashAllowanceItem.IsBought)
         {
            await _userDialogs.AlertAsync(AppResources.Message_BuyStage_BuyFlasherLicenseFirst, okText: AppResources.Ok);
            return;
         }
         else if (_flashAllowanceItem.IsBought && _flashAllowanceItem.Flashable)
         {
            // Purchases are looked up by the fingerprint of the car read on navigation.
            var availablePurchases = await _purchaseService.GetPurchases(_connectedCar.Fingerprint);
            if (!availablePurchases.HasFlasherLicense())
            {
               await _userDialogs.AlertAsync(AppResources.Message_BuyStage_BuyFlasherLicenseFirst, okText: AppResources.Ok);
               return;
            }
         }

         // Only bought items get here, since both unbought branches return above.
         if (!_flashAllowanceItem.Flashable)
         {
            await _userDialogs.AlertAsync(AppResources.Message_Buy_AlreadyPurchased, okText: AppResources.Ok);
            return;
         }
         else if (_flashAllowanceItem.IsBought)
         {
            await Flash();
         }
      }

      private async Task RedeemItem()
      {
         // IsBusy is raised before the confirmation and cleared either on cancel or in the
         // background task's finally block.
         IsBusy = true;
         var confirmed = await _userDialogs.ConfirmAsync(AppResources.Redeem_Confirmation, okText: AppResources.Ok, cancelText: AppResources.Cancel);
         if (!confirmed)
         {
            IsBusy = false;
            return;
         }

         // Fire-and-forget: RedeemItem, and so Submit, returns before the redemption finishes.
         // Every dialog from the task is marshalled back through Device.InvokeOnMainThreadAsync,
         // and its exceptions are caught inside the task.
         _ = Task.Run(async () =>
         {
            try
            {
               // The loading dialog is disposed on leaving the using block, so it closes before
               // the success dialogs or before a catch block runs.
               using (_userDialogs.Loading(AppResources.Loading))
               {
                  // If any call in this chain throws, the later ones are skipped, so RedeemItem is
                  // reached only after FetchInfo, PrepareValidation and Validate all complete.
                  _connectedCar = await _dCANService.GetConnectedCar();

                  await _carsService.FetchInfo(_connectedCar);
                  await _redeemPurchaseValidator.PrepareValidation(_connectedCar.Fingerprint);
                  await _redeemPurchaseValidator.Validate(_connectedCar.Fingerprint, _connectedCar.VIN, _flashAllowanceItem);
                  await _purchaseItemService.RedeemItem(_connectedCar, _flashAllowanceItem);
               }

               await Device.InvokeOnMainThreadAsync(async () =>
               {
                  await InformUserAboutSuccessRedeemAsync();
               });
            }
            catch (CannotRedeemItemException ex)
            {
               Logger.Info(ex, "Flash allowance item cannot be redeemed");
               // Reason-specific handling happens on the main thread; other exceptions below just
               // show their message as an error alert.
               await Device.InvokeOnMainThreadAsync(async () => await HandleCannotRedeemItemException(ex));
               return;
            }
            catch (Exception ex)
            {
               Logger.Error(ex, "Cannot buy item");
               await Device.InvokeOnMainThreadAsync(async () => await _userDialogs.AlertAsync(ex.Message, AppResources.Error_Occured, AppResources.Ok));
               return;
            }
            finally
            {
               // Runs on the background task after success or either failure path.
               IsBusy = false;
            }
         });
      }

      private async Task InformUserAboutSuccessRedeemAsync()
      {
         // With no missing stages the user goes straight to the flash steps page; otherwise
         // feedback is offered, and declining it leads to the same page.
         var missingStages = await GetMissingStagesAsync();
         if (!missingStages.Any())
         {
            await _userDialogs.AlertAsync(AppResources.Redeem_Completed, okText: AppResources.Ok);
            await _navigationService.NavigateAsync(PageType.FlashCarStepsManager);
            return;
         }

         if (await NavigateToFeedbackDueToMissingStages(AppResources.Redeem_Completed_WithMissingStages, missingStages))
            return;

         await _navigationService.NavigateAsync(PageType.FlashCarStepsManager);
      }

      private async Task HandleCannotRedeemItemException(CannotRedeemItemException ex)
      {
         await _userDialogs.AlertAsync(ex.Message, okText: AppResources.Ok);
         // After login the user returns to this page with the same item, so they can submit again.
         if (ex.Reason == CannotRedeemItemReason.NotAuthenticated)
         {
            await _navigationService.NavigateAsync(PageType.Login, new LoginPageNavigationArgs
            {
               NextPage = PageType.BuyFlashStage,
               NextPageArguments = _flashAllowanceItem
            });
         }
         else if (ex.Reason == CannotRedeemItemReason.PurchaseToRedeemDoesntExists && _appContext.RetailMode == RetailModeEnum.DortaVan)
         {
            // Only in the DortaVan retail mode, and only when no purchase exists to redeem; if
            // there are no product links, accepting does nothing.
            var open = await _userDialogs.ConfirmAsync(AppResources.Redemption_OpenShopWebsite, okText: AppResources.Yes, cancelText: AppResources.No);
            if (open)
               _includedInProducts.FirstOrDefault()?.OpenLinkCommand.Execute(null);
         }
      }

      private async Task Flash()
      {
         // Read again so the activation, boot mode and stock map checks use the car's current
         // state.
         _connectedCar = await _dCANService.GetConnectedCar();

         // Flashing needs either an activated car or at least one ECU in boot mode.
         if (!_connectedCar.Activated && !_connectedCar.AnyEcuInBootMode)
         {
            await _userDialogs.AlertAsync(AppResources.Flash_PreCheck_EcuNotUnlocked_Text, okText: AppResources.Ok);
            return;
         }

         // Throws InvalidOperationException for a stage with no mapped command.
         var flashCommand = ResolveFlashCommand();
         // Custom maps go to file selection with the command and skip the stock file check.
         if (flashCommand is ICustomMapFlashCommand customMapFlashCommand)
         {
            var args = new CustomMapFilesPageNavigationArgs(customMapFlashCommand);
            await _navigationService.NavigateAsync(PageType.CustomMapFiles, args);
            return;
         }
         // Checking whether the Stock File exist on a flashcar
         // We don't allow to continue to flash tool with missing stock
         // because this could lead to ECU brick. Ask for software update.
         else if (!await _filesService.Exists(_connectedCar.VIN, _connectedCar.Fingerprint, _connectedCar.StockMap))
         {
            await _userDialogs.AlertAsync(AppResources.StockFile_DoesntExist, okText: AppResources.Ok);
            return;
         }
         else if (_flashAllowanceItem.Stage == StageType.Stock || _flashAllowanceItem.Stage == StageType.Activated)
         {
            // For Stock and Activated, the user chooses to lock the ECU, which uses the restore
            // backup command, or to keep it unlocked, which uses the stage's own command pointed
            // at the stock map.
            var lockEcu = await GetStockChoiceFromUser(_userDialogs);
            if (lockEcu)
            {
               // Checking whether the Stock File exist on a flashcar
               // We don't allow to continue to flash tool with missing stock
               // because this could lead to ECU brick. Ask for software update.
               if (!await _filesService.Exists(_connectedCar.VIN, _connectedCar.Fingerprint, _connectedCar.StockMap))
               {
                  // The user is then sent to feedback with a prefilled stock map support request.
                  await _userDialogs.AlertAsync(AppResources.MissingStockFiles, okText: AppResources.Ok);
                  await _navigationService.NavigateAsync(PageType.Feedback, CreateFeedbackNavigationArgs());
                  return;
               }
               else
               {
                  // This path uses the injected restore backup command instead of the resolved
                  // one, with the restore warnings.
                  var args = new FlashingCarPageNavigationArgs
                  {
                     ContinousCommand = _restoreBackupCommand,
                     WarningInfos = FlashingCarWarningInfo.GetWarningInfosForRestore()
                  };

                  await _navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, args);
               }
            }
            else
            {
               // Sets the ID of Stock Map to the UniFlashStageFlashCommand so that the command does not have
               // to look for files on flash tool itself. A stock map should not be deleted.
               SetMapIdToCommand(flashCommand, _connectedCar.StockMap.Id);
               // Warnings are chosen by the item's stage.
               var args = new FlashingCarPageNavigationArgs
               {
                  ContinousCommand = flashCommand,
                  WarningInfos = FlashingCarWarningInfo.GetWarningInfos(_flashAllowanceItem.Stage)
               };

               await _navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, args);
            }

            return;
         }

         // Other stages need changesets of that stage on the car; with none, the alert names the
         // product type and flashing stops.
         var versions = _connectedCar.Changesets.GetChangesetsByType(_flashAllowanceItem.Stage);
         if (versions.Count == 0)
         {
            var missingStageMsg = string.Format(AppResources.Flash_Discarded_DueToMissingStages, _flashAllowanceItem.ProductType.GetLocalizedString());
            await _userDialogs.AlertAsync(missingStageMsg, okText: AppResources.Ok);
            return;
         }


         // Keeps custom code versions compatible with at least one of the stage's changeset
         // versions; the invariant culture makes a version string such as "1.5" parse as 1.5
         // whatever the device locale.
         var customCodeVersions = (await _carCompatabilityService.GetCustomCodeOverviewByStockMap(_connectedCar))
             .Where(ccv => versions.Any(v => _carCompatabilityService.IsOtsMapCompatibleWithCustomCodeVersion(
                 _connectedCar,
                 Convert.ToDouble(v.GetVersionNumberOrNewest(), System.Globalization.CultureInfo.InvariantCulture),
                 ccv.Version.Version)))
             .ToList();

         // Deprecated versions are left out of the choices below, but the Femto check uses the
         // full list, so an installed deprecated version still matches.
         var activeCustomCodeVersions = customCodeVersions.Where(x => !x.Version.Deprecated).ToList();

         // Femto-unlocked ECUs must flash against the installed custom code version; if none of
         // the compatible versions equals it, feedback is offered and flashing stops whether or
         // not the user accepts.
         if (_connectedCar.AnyEcuReqiresFemtoUnlock)
         {
            var installedCC = CustomCodeId.FromString(_connectedCar.EcuMaster.CustomCodeVersionInstalled);
            if (!customCodeVersions.Any(x => x.Version.ToVersion().Equals(installedCC.ToVersion())))
            {
               await NavigateToFeedbackDueToMissingCustomCodeVersion(AppResources.Flash_Discarded_DueToMissingCustomCode, _connectedCar.EcuMaster.CustomCodeVersionInstalled);
               return;
            }

            var versionsPageArgs = new StageVersionsPageNavigationArgs(_flashAllowanceItem.Stage, flashCommand, installedCC.Version);
            await _navigationService.NavigateAsync(PageType.StageVersions, versionsPageArgs);
         }
         // Known Custom Code that has a corresponding OTS Map
         else if (activeCustomCodeVersions.Count() > 1)
         {
            var versionsPageArgs = new CustomCodeVersionsPageNavigationArgs(activeCustomCodeVersions, _flashAllowanceItem.Stage, flashCommand);
            await _navigationService.NavigateAsync(PageType.CustomCodeVersions, versionsPageArgs);
         }
         // Known Custom Code version that has a corresponding OTS map
         else
         {
            // With one active version that version is used; with none, a null version is passed
            // on.
            var versionsPageArgs = new StageVersionsPageNavigationArgs(_flashAllowanceItem.Stage, flashCommand, activeCustomCodeVersions.FirstOrDefault()?.Version?.Version);
            await _navigationService.NavigateAsync(PageType.StageVersions, versionsPageArgs);
         }
      }

      /// <summary>
      /// Returns true only when the user picks the lock option and confirms it. Declining the
      /// confirmation asks again recursively, and cancel or keep-unlocked gives false. The
      /// parameter hides the field of the same name. Each level ends with its own alert, so every
      /// declined confirmation adds one more alert.
      /// </summary>
      private async Task<bool> GetStockChoiceFromUser(IUserDialogs _userDialogs)
      {
         var lockEcu = false;
         var result = await _userDialogs.ActionSheetAsync(AppResources.StockFlash_SelectSoftware, AppResources.Cancel, null, null, new[] { AppResources.StockFlash_KeepUnlockedECU_Option, AppResources.StockFlash_LockECU_Option });

         // Matching uses Contains on the returned button text, not equality.
         if (result.Contains(AppResources.StockFlash_KeepUnlockedECU_Option))
         {
            lockEcu = false;
         }
         else if (result.Contains(AppResources.StockFlash_LockECU_Option))
         {
            if (!await _userDialogs.ConfirmAsync(AppResources.StockFlash_ConfirmLockECU, AppResources.StockFlash_ConfirmLockECU_Title, okText: AppResources.StockFlash_LockECU, cancelText: AppResources.StockFlash_DoNotLockECU))
            {
               Logger.Info("User chose to not lock the ecu, asking again");
               lockEcu = await GetStockChoiceFromUser(_userDialogs);
            }
            else
            {
               lockEcu = true;
               Logger.Info("User awknowledged they want to lock the ECU");
            }
         }
         else if (result.Contains(AppResources.Cancel))
         {
            Logger.Info("User chose to cancel");
         }

         var msg = AppResources.Selected + (lockEcu ? AppResources.StockFlash_LockECU : AppResources.StockFlash_DoNotLockECU);
         await _userDialogs.AlertAsync(msg);
         return lockEcu;
      }

      /// <summary>
      /// Only UniFlashStageFlashCommand takes the map id; other command types are left unchanged.
      /// </summary>
      private static void SetMapIdToCommand(IContinousFlasherCommand flashCommand, int mapId)
      {
         if (flashCommand is UniFlashStageFlashCommand command)
         {
            command.MapId = mapId;
         }
      }

      /// <summary>
      /// Each supported stage maps to one command interface, resolved from DependencyResolver on
      /// each call; stages without a case fall through to the exception.
      /// </summary>
      private IContinousFlasherCommand ResolveFlashCommand()
      {
         switch (_flashAllowanceItem.Stage)
         {
            case StageType.Activated:
               return DependencyResolver.Resolve<IActivateCarFlashCommand>();

            case StageType.Custom:
               return DependencyResolver.Resolve<ICustomMapFlashCommand>();

            case StageType.Stage1:
               return DependencyResolver.Resolve<IStageFirstFlashCommand>();

            case StageType.Stage2:
               return DependencyResolver.Resolve<IStageSecondFlashCommand>();

            case StageType.Stage2_5:
               return DependencyResolver.Resolve<IStageSecondPointFiveFlashCommand>();

            case StageType.Stock:
               return DependencyResolver.Resolve<IStockFlashCommand>();
         }

         throw new InvalidOperationException($"There is no assigned flash command to {_flashAllowanceItem.Stage} stage");
      }

      /// <summary>
      /// Prefilled request for missing stock files, with a fixed English subject and message.
      /// </summary>
      private FeedbackPageNavigationArgs CreateFeedbackNavigationArgs()
      {
         return new FeedbackPageNavigationArgs
         {
            SystemSubject = SystemFeedbackSubject.StockMapSupportRequest,
            Subject = "Stock files are missing",
            Message = "I would like to flash my ECU to full stock, but files are missing."
         };
      }

      /// <summary>
      /// Lists stages the purchases for this fingerprint cover but the car has no changesets for.
      /// For example, an OtsStage1 item with a Stage1 purchase and no Stage1 changesets gives
      /// [Stage1]. Bundle and Ultimate items add Stage1 only when the car has no changesets at all
      /// and any stage was purchased.
      /// </summary>
      private async Task<List<StageType>> GetMissingStagesAsync()
      {
         var availablePurchases = await _purchaseService.GetPurchases(_connectedCar.Fingerprint);
         var list = new List<StageType>();
         if (_flashAllowanceItem.ProductType.In(FlashAllowanceProductType.OtsStage1)
             && !_connectedCar.Changesets.HasChangesets(StageType.Stage1)
             && availablePurchases.HasStage1())
         {
            list.Add(StageType.Stage1);
         }

         if (_flashAllowanceItem.ProductType.In(FlashAllowanceProductType.OtsStage2)
             && !_connectedCar.Changesets.HasChangesets(StageType.Stage2)
             && availablePurchases.HasStage2())
         {
            list.Add(StageType.Stage2);
         }

         if ((_flashAllowanceItem.ProductType.In(FlashAllowanceProductType.OtsBundle, FlashAllowanceProductType.Ultimate))
             && !_connectedCar.Changesets.Any()
             && availablePurchases.HasAnyStage())
         {
            list.Add(StageType.Stage1);
         }

         return list;
      }

      /// <summary>
      /// Returns true only when the user accepts and the feedback page is opened.
      /// </summary>
      private async Task<bool> NavigateToFeedbackDueToMissingCustomCodeVersion(string msgResource, string missingCustomCodeVersion)
      {
         var msg = string.Format(msgResource, missingCustomCodeVersion);
         if (await _userDialogs.ConfirmAsync(msg, okText: AppResources.CustomFlash_WithMissingCustomCodeVersions_NotifyUs))
         {
            var args = CreateCustomCodeMissingFeedbackNavigationArgs(missingCustomCodeVersion);
            await _navigationService.NavigateAsync(PageType.Feedback, args);
            return true;
         }

         return false;
      }

      private async Task<bool> NavigateToFeedbackDueToMissingStages(string msgResource, List<StageType> missingStages)
      {
         // The message is formatted with the product type; the missing stages go only into the
         // feedback arguments.
         var msg = string.Format(msgResource, _flashAllowanceItem.ProductType.GetLocalizedString());
         if (await _userDialogs.ConfirmAsync(
             msg,
             okText: AppResources.Redeem_Completed_WithMissingStages_NotifyUs))
         {
            // The sheet's cancel button is the "any fuel" option, and the chosen button text is
            // passed on as the fuel preference.
            var fuelPreference = await _userDialogs.ActionSheetAsync(AppResources.Redeem_Completed_WithMissingStages_FuelSelection, AppResources.BuyFlashStagePageViewModel_FuelType_Any, null, null
                , "ACN 91", "91 OCT (95 RON)", "93 OCT (98 RON)", "95 OCT (100 RON)", "E30", "E50");
            var args = CreateOtsMapsMissingFeedbackNavigationArgs(_flashAllowanceItem.ProductType, missingStages, fuelPreference);
            await _navigationService.NavigateAsync(PageType.Feedback, args);
            return true;
         }

         return false;
      }

      private FeedbackPageNavigationArgs CreateCustomCodeMissingFeedbackNavigationArgs(string missingCustomCodeVersion)
      {
         // The missing version goes both into AdditionalProperties and into the message text.
         return new FeedbackPageNavigationArgs
         {
            SystemSubject = SystemFeedbackSubject.CustomCodeSupportRequest,
            Subject = "Custom Code is missing",
            AdditionalProperties = new Dictionary<string, string> { { "MissingCustomCode", missingCustomCodeVersion } },
            Message = $"My Femto unlocked ECU cannot be flashed due to a missing Custom Code version. Please prepare {missingCustomCodeVersion} for me."
         };
      }

      /// <summary>
      /// Used when the customer has missing OTS Maps
      /// </summary>
      private FeedbackPageNavigationArgs CreateOtsMapsMissingFeedbackNavigationArgs(FlashAllowanceProductType type, List<StageType> stages, string fuelPreference)
      {
         // Stages are joined with ", "; the fuel sentence is left out when the preference is null
         // or empty.
         return new FeedbackPageNavigationArgs
         {
            SystemSubject = SystemFeedbackSubject.OtsMapsSupportRequest,
            Subject = "OTS Maps are missing",
            AdditionalProperties = new Dictionary<string, string> { { "MissingStages", string.Join(", ", stages) }, { "FuelPreference", fuelPreference } },
            Message = $"I purchased the {type.GetLocalizedString()} license but I can't access the maps. Please prepare {string.Join(", ", stages)} for me. " + (!string.IsNullOrEmpty(fuelPreference) ? $"OTS Map should be initially optimized for {fuelPreference} fuel type." : "")
         };
      }
   }
}
