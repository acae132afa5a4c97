/*
 * Decides the custom code development switches for a flash. Its inputs are the user's segment
 * options, the PST bytes in the file and in the module, the installed and target custom code
 * strings, and whether any ECU needs the Femto unlock. Create logs the inputs, sets the target to
 * the installed version in the unlock case, and hands off to Resolve. Resolve derives an active
 * flag and a forced flag, then picks the version that gates the returned switches.
 */
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.Flasher.Services.Models;
using Newtonsoft.Json;
using NLog;
using System.Linq;

namespace DortaVan.Flasher.Services.CustomCode
{
    public class CustomCodeDevelopmentSwitchesFactory : ICustomCodeDevelopmentSwitchesFactory
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public CustomCodeDevelopmentSwitches Create(
            CustomOptionsUserConfiguration config,
            FileModuleInfo fileInfo,
            string installedCc, 
            string targetCc,
            bool anyEcuReqiresFemtoUnlock)
        {
            Logger.Info(
                "Resolving custom code development switches for config [{config}] fileInfo [{fileInfo}] when installed cc [{installedCc}] and target cc[{targetCc}] and anyEcuReqiresFemtoUnlock [{anyEcuReqiresFemtoUnlock}]", 
                JsonConvert.SerializeObject(config), 
                JsonConvert.SerializeObject(fileInfo),
                installedCc, 
                targetCc, 
                anyEcuReqiresFemtoUnlock);

            if (anyEcuReqiresFemtoUnlock)
            {
                targetCc = installedCc;
                Logger.Info("Flashing Femto unlocked ECU, target cc[{targetCc}] is set to installed cc [{installedCc}]...", installedCc, targetCc);
            }

            var switches = Resolve(
                config,
                fileInfo,
                installedCc,
                targetCc,
                anyEcuReqiresFemtoUnlock);

            Logger.Info("Resolved CC Switches [{Switches}]", switches);

            return switches;
        }

        private CustomCodeDevelopmentSwitches Resolve(
            CustomOptionsUserConfiguration config,
            FileModuleInfo fileInfo,
            string installedCc,
            string targetCc,
            bool anyEcuReqiresFemtoUnlock
        )
        {
            // Active requires no unlock and no segment options that block or bypass custom code.
            // Beyond that, any one of these suffices: a forced flash with custom code, differing
            // PST bytes between file and module, differing versions, or a non-blank target.
            // Example: no segment options, identical PST and both strings blank gives false.
            var customCodeIsActive = (
                !anyEcuReqiresFemtoUnlock &&
                !(config.FlashingSegmentOptions &&
                  (config.PreventPSTFlash || config.ForceFlashPST_WithoutCustomCode)) &&
                (config.FlashingSegmentOptions && config.ForceFlashPST_WithCustomCode ||
                 !fileInfo.PstFile.SequenceEqual(fileInfo.PstModule) ||
                 !IsCustomCodeVersionEqual(installedCc, targetCc) ||
                 !string.IsNullOrWhiteSpace(targetCc))
            );

            // A blank string counts as version 0.0, so a missing installed version never passes
            // the above-zero check below.
            var installedCcResult = new System.Version(0, 0);

            if (!string.IsNullOrWhiteSpace(installedCc))
            {
                installedCcResult = CustomCodeId.FromString(installedCc).ToVersion();
            }

            var targetCcResult = new System.Version(0, 0);

            if (!string.IsNullOrWhiteSpace(targetCc))
            {
                targetCcResult = CustomCodeId.FromString(targetCc).ToVersion();
            }
            // Because && binds tighter than ||, force holds in three cases: with the unlock; with
            // segment options plus PreventPSTFlash; or when PST is not force-flashed, file and
            // module PST match, and custom code is inactive.
            var forceCustomCode = (
                anyEcuReqiresFemtoUnlock ||
                config.FlashingSegmentOptions && config.PreventPSTFlash ||
                !(config.FlashingSegmentOptions && config.ForceFlashPST) &&
                fileInfo.PstFile.SequenceEqual(fileInfo.PstModule) &&
                !customCodeIsActive
            ); 

            var installedCcIsAboveZero = installedCcResult.CompareTo(new System.Version(0, 0)) > 0;
            // Forcing counts as use only if the installed version is above 0.0. The version that
            // gates the two 7.0 switches is the target when active, else the installed one.
            // Example: unlock with installed 7.2 gives inactive, forced, used and version 7.2, so
            // both version switches are true and the last one follows TunerOverrideDst.
            var customCodeIsUsed = customCodeIsActive || forceCustomCode && installedCcIsAboveZero;
            var customCodeVersion = customCodeIsActive ? targetCcResult : installedCcResult;

            return new CustomCodeDevelopmentSwitches(
                customCodeIsActive,
                customCodeIsUsed && customCodeVersion >= new System.Version(7, 0),
                customCodeIsUsed && customCodeVersion >= new System.Version(7, 0),
                customCodeIsUsed && !config.TunerOverrideDst);
        }

        /// <summary>
        /// NotFound as the first argument counts as different, two blank strings count as equal,
        /// and exactly one blank string counts as different.
        /// </summary>
        private bool IsCustomCodeVersionEqual(string cc1, string cc2)
        {
            if (!string.IsNullOrWhiteSpace(cc1) && cc1.Equals("NotFound"))
                return false;
            if (string.IsNullOrWhiteSpace(cc1) && string.IsNullOrWhiteSpace(cc2))
                return true;
            if (string.IsNullOrWhiteSpace(cc1) && !string.IsNullOrWhiteSpace(cc2))
                return false;
            if (!string.IsNullOrWhiteSpace(cc1) && string.IsNullOrWhiteSpace(cc2))
                return false;
            return !ReferenceEquals(CustomCodeId.FromString(cc1), CustomCodeId.FromString(cc2));
        }
    }
}
