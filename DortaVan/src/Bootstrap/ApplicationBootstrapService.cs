/*
 * Builds the startup page around a pending view model, then starts two background jobs. One loads
 * the template repositories and preloads fault codes for every stored car that has an A2L string.
 * The other sets the pending page text, syncs unsaved purchases for each car and initializes the
 * user. Each job logs its own crash and duration, so neither one blocks the other or stops the
 * page from closing. Messages to the pending page go through MessagingCenter on the main thread.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.ViewModels;
using DortaVan.Views;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.User;
using DortaVan.CustomCode.Options;
using DortaVan.Ecu.Engine.Configuration;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.Helpers;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using NLog;
using UNI_Flash.Utils;
using Xamarin.Forms;
using ILoggerTemplateFileRepository = DortaVan.Ecu.Logger.Configuration.Templates.Files.ITemplateFileRepository;
using ICustomOptionsTemplateFileRepository = DortaVan.CustomCode.Configuration.Templates.Files.ITemplateFileRepository;

namespace DortaVan.Bootstrap
{
    /// <summary>
    /// Shows a pending page at startup and runs two startup jobs in the background. The pending page
    /// closes once both have ended, so the next page finds the user that booting loads.
    /// </summary>
    public class ApplicationBootstrapService : IApplicationBootstrapService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly BootstrapPendingPageViewModel _viewModel;
        private readonly IUserService _userService;
        private readonly ICarsService _carsService;
        private readonly IFilesService _filesService;
        private readonly IPurchaseService _purchaseService;
        private readonly ILoggerTemplateFileRepository _loggerTemplateFileRepository;
        private readonly ICustomOptionsTemplateFileRepository _customOptionsTemplateFileRepository;
        private readonly IEngineMetadataTemplateRepository _engineMetadataTemplateRepository;
        private readonly IDtcCodesResolver _dtcCodesResolver;


        public ApplicationBootstrapService(
            BootstrapPendingPageViewModel viewModel,
            IUserService userService,
            ICarsService carsService,
            IFilesService filesService,
            IPurchaseService purchaseService,
            ILoggerTemplateFileRepository loggerTemplateFileRepository,
            ICustomOptionsTemplateFileRepository customOptionsTemplateFileRepository,
            IEngineMetadataTemplateRepository engineMetadataTemplateRepository,
            IDtcCodesResolver dtcCodesResolver)
        {
            _viewModel = viewModel;
            _userService = userService;
            _carsService = carsService;
            _filesService = filesService;
            _purchaseService = purchaseService;
            _loggerTemplateFileRepository = loggerTemplateFileRepository;
            _customOptionsTemplateFileRepository = customOptionsTemplateFileRepository;
            _engineMetadataTemplateRepository = engineMetadataTemplateRepository;
            _dtcCodesResolver = dtcCodesResolver;
        }

        public Page GetStartupPage()
        {
            try
            {
                // The page is fully built before the finally block runs, so the background jobs
                // start only after the page and its view model exist.
                return new CustomNavigationPage(new PendingPage(_viewModel)){ Title = "Main Page" };
            }
            finally
            {
                // Fire and forget... Each job catches its own crash, so the close comes once both have ended.
                Task.WhenAll(Task.Run(async () => await Initialize()), Task.Run(async () => await Bootup()))
                    .ContinueWith(_ => SendMessage(MessagingCenterIdentifiers.PendingPageCloseNavigation));
            }
        }

        /// <summary>
        /// The awaited WhenAll ends only after every load has finished, so no load is still running
        /// when the catch logs. Only the first exception reaches the log.
        /// </summary>
        private async Task Initialize()
        {
            Logger.Info("App initialization started");
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // If this throws, all four loads below are skipped and control goes straight to
                // the catch.
                UniFlashHelper.Init();

                // The three template repositories and the fault-code preload run at the same time.
                // If any of them throws, the exception is logged as fatal here, and the pending
                // page still closes.
                await Task.WhenAll(
                    _loggerTemplateFileRepository.InitializeAsync(),
                    _customOptionsTemplateFileRepository.InitializeAsync(),
                    _engineMetadataTemplateRepository.InitializeAsync(),
                    _carsService.GetAll()
                        .ContinueWith(x =>
                        {
                            // If GetAll faulted, reading Result throws an AggregateException,
                            // which passes through Unwrap into WhenAll and then into the catch
                            // below.
                            var carsResult = x.Result;
                            // A null list means there are no cars, so the fault-code step
                            // completes at once.
                            if (carsResult == null)
                                return Task.CompletedTask;

                            // Only cars whose ECU master has a non-empty A2L string are resolved.
                            // Unwrap turns the returned inner task into one that WhenAll can
                            // await.
                            return carsResult
                                    .Where(e => !string.IsNullOrEmpty(e.EcuMaster?.A2Lstring))
                                    .ForEachAsync(c => _dtcCodesResolver.GetAllDtcCodesAsync(c.EcuMaster.A2Lstring));
                        }).Unwrap()
                );
            }
            catch (Exception exception)
            {
                Logger.Fatal(exception, "App initialization crash: \"{Message}\"", exception.Message);
            }
            finally
            {
                Logger.Info("App initialization finished and it took [{InitializationTime}ms]", stopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Runs alongside Initialize, so both jobs may call the cars service's GetAll at the same
        /// time.
        /// </summary>
        private async Task Bootup()
        {
            Logger.Info("App booting started");
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // The work runs on a thread-pool thread, and any exception thrown inside it comes
                // back at this await.
                await Task.Run(async () =>
                {
                    // Puts the page in its pending state with the loading text, and names
                    // CableNotConnected as the next page, before any sync begins.
                    await _viewModel.OnNavigatedToAsync(PageType.Pending, new PendingPageNavigationArgs
                    {
                        NextPage = PageType.CableNotConnected,
                        Text = AppResources.Loading
                    });

                    // Passing a string selects the two-type Send overload, so listeners must
                    // subscribe with <object, string> to receive it.
                    SendMessage(MessagingCenterIdentifiers.PendingPageUpdateText, AppResources.User_Sync);

                    // Purchases are synced one car at a time by fingerprint, and only then is the
                    // user initialized, so an exception here skips user initialization.
                    await (await _carsService.GetAll()).ForEachAsync(c => _purchaseService.SyncNotSavedPurchases(c.Fingerprint));
                    await _userService.Initialize();
                });
            }
            catch (Exception exception)
            {
                Logger.Fatal(exception, "App booting crash: \"{Message}\"", exception.Message);
            }
            finally
            {
                Logger.Info("App booting finished and it took [{InitializationTime}ms]", stopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Posts the send to the main thread, so subscribers run there and receive the message only
        /// after this method returns. When args is null, the one-type message is sent with no
        /// payload.
        /// </summary>
        private void SendMessage(string messageId, string args = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (args != null)
                {
                    MessagingCenter.Send<object, string>(this, messageId, args);
                }
                else
                {
                    MessagingCenter.Send<object>(this, messageId);
                }
            });
        }
    }
}
