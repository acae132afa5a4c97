/*
 * Contract that builds custom code development switches from user options, file module info,
 * installed and target versions, and a femto unlock flag.
 */
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.CustomCode {
    public interface ICustomCodeDevelopmentSwitchesFactory {
        CustomCodeDevelopmentSwitches Create(CustomOptionsUserConfiguration config, FileModuleInfo fileInfo, string installedCustomCodeVersion, string targetCustomCodeVersion, bool anyEcuReqiresFemtoUnlock);
    }
}
