/*
 * Builds extra arguments from module info. In boot mode, or when forceSgbdIndex is set, it returns
 * -f followed by the module's SGBDIndex, adding -bp when PatchedBtldPresent. Otherwise it returns
 * no arguments.
 */
using DortaVan.Flasher.Services;

namespace DortaVan.Flasher.Commands
{
    public static class UniFlashArgumentsBuilder
    {
        public static string[] BuildAdditionalArguments(
            UniFlashModuleInfo moduleInfo, bool forceSgbdIndex = false)
        {
            if (moduleInfo.IsBootMode || forceSgbdIndex)
            {
                if (moduleInfo.PatchedBtldPresent)
                {
                    // For example, SGBDIndex 3 with a patched BTLD present gives ["-f", "3",
                    // "-bp"].
                    return new[]
                    {
                        "-f", $"{moduleInfo.ModuleInfo.SGBDIndex}",
                        "-bp"
                    };
                }

                return new[]
                {
                    "-f", $"{moduleInfo.ModuleInfo.SGBDIndex}",
                };
            }

            // Returns an empty array rather than null, so callers need no null check.
            return new string[] { };
        }
    }
}
