/*
 * Answers permission questions about the current user of an IAppContext by looking for exact role
 * names in that user's Roles list. Each single-role method passes a fixed name to the private
 * IsInRole. Composite methods such as HasLoggerAccess and CanFlashAnyBootloader combine those
 * checks with OR, and Developer usually counts as one of the accepted roles. With no current user
 * or a null role list, every check here returns false.
 */
using System.Linq;
using DortaVan.Flasher.Services.AppContext;

namespace DortaVan.Flasher.Services.User
{
    public static class UserContextAccessorExtensions
    {
        /// <summary>
        /// Only tests that a user object exists; roles play no part.
        /// </summary>
        public static bool IsLoggedIn(this IAppContext appContext)
        {
            return appContext.CurrentUser != null;
        }

        public static bool IsDealer(this IAppContext appContext)
        {
            return IsInRole(appContext, "Dealer");
        }

        public static bool IsTesterPST(this IAppContext appContext)
        {
            return IsInRole(appContext, "TesterPST");
        }

        public static bool IsTesterAurix(this IAppContext appContext)
        {
            return IsInRole(appContext, "TesterAurix");
        }

        public static bool IsTesterSwitchableMaps(this IAppContext appContext)
        {
            return IsInRole(appContext, "TesterSwitchableMaps");
        }

        public static bool IsTesterAntilag(this IAppContext appContext)
        {
            return IsInRole(appContext, "TesterAntilag");
        }

        public static bool IsTesterBootloader(this IAppContext appContext)
        {
            return IsInRole(appContext, "TesterBootloader");
        }

        public static bool IsAdministrator(this IAppContext appContext)
        {
            return IsInRole(appContext, "Administrators");
        }

        public static bool IsFreeUser(this IAppContext appContext)
        {
            // The name is matched literally; nothing formats it, so "$0" is part of the role
            // string.
            return IsInRole(appContext, "Impersonate order $0");
        }

        public static bool IsDeveloper(this IAppContext appContext)
        {
            return IsInRole(appContext, "Developer");
        }

        public static bool IsTuner(this IAppContext appContext)
        {
            return IsInRole(appContext, "Tuner");
        }

        public static bool IsTroubleshooter(this IAppContext appContext)
        {
            return IsInRole(appContext, "Troubleshooter");
        }

        public static bool IsBetaTester(this IAppContext appContext)
        {
            return IsInRole(appContext, "Beta Tester");
        }

        public static bool IsFreeLogger(this IAppContext appContext)
        {
            return IsInRole(appContext, "FreeLogger");
        }

        public static bool IsCustomCodeV60User(this IAppContext appContext)
        {
            return IsInRole(appContext, "CustomCodeV60User");
        }

        public static bool IsOtsMapAdvancedTester(this IAppContext appContext)
        {
            return IsInRole(appContext, "OtsMapAdvancedTester");
        }

        public static bool IsSavingOutputFileTester(this IAppContext appContext)
        {
            return IsInRole(appContext, "SavingOutputFileTester");
        }

        public static bool IsTesterAntilagCustomCodeV69(this IAppContext appContext)
        {
            return IsInRole(appContext, "TesterAntilagCustomCodeV69");
        }

        /// <summary>
        /// Role names containing spaces must match character for character, including the spaces.
        /// </summary>
        public static bool HasInvariantCarAccess(this IAppContext appContext)
        {
            return IsInRole(appContext, "Invariant Car Access");
        }

        public static bool CanDoCalibrationBackup(this IAppContext appContext)
        {
            return IsInRole(appContext, "Calibration Backup Access");
        }

        /// <summary>
        /// Grants access if the user holds any of these 14 roles. Evaluation stops at the first
        /// match, and each check scans the role list again. CustomCodeV60User,
        /// SavingOutputFileTester, TesterAntilagCustomCodeV69 and the two access roles with spaces
        /// in their names do not grant logger access by themselves.
        /// </summary>
        public static bool HasLoggerAccess(this IAppContext appContext)
        {
            return IsDealer(appContext) ||
                   IsDeveloper(appContext) ||
                   IsAdministrator(appContext) ||
                   IsFreeUser(appContext) ||
                   IsTuner(appContext) ||
                   IsTroubleshooter(appContext) ||
                   IsFreeLogger(appContext) ||
                   IsBetaTester(appContext) ||
                   IsTesterPST(appContext) ||
                   IsTesterAurix(appContext) ||
                   IsTesterSwitchableMaps(appContext) ||
                   IsTesterAntilag(appContext) ||
                   IsTesterBootloader(appContext) ||
                   IsOtsMapAdvancedTester(appContext);
        }

        public static bool CanFlashAnyBootloader(this IAppContext appContext)
        {
            return IsDeveloper(appContext) || IsTesterBootloader(appContext);
        }

        /// <summary>
        /// Verbose logging of bin changes depends only on the Troubleshooter role, not on
        /// Developer.
        /// </summary>
        public static bool LogAllBinChanges(this IAppContext appContext)
        {
            return IsTroubleshooter(appContext);
        }

        public static bool CanFlashCustomCodeV60WithCustomBin(this IAppContext appContext)
        {
            return IsDeveloper(appContext) || IsCustomCodeV60User(appContext);
        }

        public static bool CanTestAntilagCustomCodeV69(this IAppContext appContext)
        {
            return IsDeveloper(appContext) || IsTesterAntilagCustomCodeV69(appContext);
        }

        /// <summary>
        /// Unlike most composite checks, only Developer qualifies here.
        /// </summary>
        public static bool HasLoggerDevModeParamsAccess(this IAppContext appContext)
        {
            return IsDeveloper(appContext);
        }

        public static bool AllowToUploadCustomLoggerVariablesFile(this IAppContext appContext)
        {
            return IsDeveloper(appContext) || IsTuner(appContext) || IsTroubleshooter(appContext) || IsBetaTester(appContext);
        }

        /// <summary>
        /// A custom code released for a user availability level is open to the role of that name.
        /// </summary>
        public static bool IsInCustomCodeRole(this IAppContext appContext, string role)
        {
            // The caller's role name is passed through unchanged, so it must match the stored role
            // exactly.
            return IsInRole(appContext, role);
        }

        private static bool IsInRole(this IAppContext appContext, string role)
        {
            // Comparing with true turns the null from a missing user or role list into false. For
            // example, Roles ["Dealer"] matches "Dealer" but not "dealer", because string
            // comparison is case-sensitive.
            return appContext.CurrentUser?.Roles?.Contains(role) == true;
        }
    }
}
