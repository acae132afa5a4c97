/*
 * Prepares the map image a flashing command writes. Stage and TargetCustomCodeVersion are set on
 * the command, and the user's options arrive through Init. PrepareMap builds one options context
 * from the car and the module's unlock flags. It then optionally runs the custom-code map builder
 * and optionally the options applier. The property-injected services must be set before PrepareMap
 * reaches the branch that uses them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.CustomCode.Options;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.CustomCode.Storage.Static;
using DortaVan.Ecu.Engine;
using DortaVan.Files;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.CustomCode;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Commands
{
    /// <summary>
    /// The map preparation of the flash commands: custom code (DortaVan.CustomCode) and the user's options (DortaVan.CustomCode.Options'
    /// applier) on the map image. The DortaVan.CustomCode and DortaVan.CustomCode.Options services are set by the container
    /// (CommandsModule: PropertiesAutowired), as the stage commands' constructors do not take them.
    /// </summary>
    public abstract partial class UniFlashFlashingCommandSupport : UniFlashCommandSupport, IContinousFlasherCommand, IFlasherCommand
    {
        /// <summary>
        /// Used only in PrepareMap, to skip the custom-code build when the service flags the target
        /// version as the not-supported value.
        /// </summary>
        protected readonly ICarCompatabilityService _carCompatabilityService;

        protected UniFlashFlashingCommandSupport(ICarCompatabilityService carCompatabilityService, IDataService dataService, IDCANService dCANService, IDirectoryPathFactory directoryPathFactory,
            IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IUserDialogs userDialogs, IEngineMetadataResolver engineMetadataResolver)
            : base(dataService, dCANService, directoryPathFactory, devModeAccessor, appContext, carConnectionService, userDialogs, engineMetadataResolver)
        {
            _carCompatabilityService = carCompatabilityService;
        }

        public StageType Stage { get; set; }
        public string TargetCustomCodeVersion { get; set; }
        /// <summary>
        /// Stays null until Init is called; null turns off the options step in PrepareMap.
        /// </summary>
        public CustomOptionsUserConfiguration CustomOptions { get; private set; }

        /// <summary>
        /// The builder, switches factory and module-info factory are used only in the custom-code
        /// branch of PrepareMap, and the applier only when CustomOptions is set.
        /// </summary>
        public ICustomCodeMapBuilder CustomCodeMapBuilder { get; set; }
        public ICustomCodeOptionsApplier CustomCodeOptionsApplier { get; set; }
        public ICustomCodeDevelopmentSwitchesFactory DevelopmentSwitchesFactory { get; set; }
        public IFileModuleInfoFactory FileModuleInfoFactory { get; set; }
        public IFileDecryptor FileDecryptor { get; set; }

        /// <summary>The options the command applies: the switches of the option model it takes.</summary>
        public override IReadOnlyList<string> GetCustomOptions() =>
            typeof(CustomOptionsUserConfiguration).GetProperties().Where(p => p.PropertyType == typeof(bool)).Select(p => p.Name).ToList();

        public override void Init(CustomOptionsUserConfiguration customOptions)
        {
            // Keeps the caller's object as given; passing null later makes PrepareMap skip option
            // application.
            CustomOptions = customOptions;
        }

        /// <summary>
        /// Custom code of TargetCustomCodeVersion (none when it is empty), then the options; gives
        /// the map to write.
        /// </summary>
        protected async Task<byte[]> PrepareMap(byte[] data, Car car, UniFlashModuleInfo moduleInfo)
        {
            // With no target version and no options, the input array is returned untouched and no
            // service is called.
            if (string.IsNullOrEmpty(TargetCustomCodeVersion) && CustomOptions == null)
                return data;
            // One context serves both the builder and the applier, so both see the same stage,
            // version and unlock flags.
            var context = car.ToCustomCodeOptionsContext(Stage, TargetCustomCodeVersion);
            context.FemtoUnlock = moduleInfo.FemtoUnlock;
            context.ThirdPartyUnlock = moduleInfo.ThirdPartyUnlock;
            if (!string.IsNullOrEmpty(TargetCustomCodeVersion) && !_carCompatabilityService.IsEqualToCustomCodeNotSupported(TargetCustomCodeVersion))
            {
                // Without Init, a default options object is used, so switches can still be made.
                // They also draw on info extracted from the incoming image and on the installed
                // custom-code version.
                var switches = DevelopmentSwitchesFactory.Create(CustomOptions ?? new CustomOptionsUserConfiguration(), FileModuleInfoFactory.ExtractInfo(data, moduleInfo),
                    moduleInfo.ModuleInfo.customCodeVersionInstalled, TargetCustomCodeVersion, moduleInfo.FemtoUnlock);
                var result = await CustomCodeMapBuilder.Initialize().WithContent(data).WithModuleInfo(context).WithDevelopmentSwitches(switches).BuildAsync();
                // A failed build stops the flash with the builder's issues joined by "; "; null
                // issues give an empty list.
                if (!result.Success)
                    throw new System.InvalidOperationException($"Custom code {TargetCustomCodeVersion} not applied: {string.Join("; ", result.Issues ?? new System.Collections.Generic.List<string>())}");
                // Later steps work on the built image rather than the input.
                data = result.Content;
            }
            if (CustomOptions != null)
                await CustomCodeOptionsApplier.ApplyAsync(CustomOptions, context, data);
            return data;
        }
    }
}
