/*
 * A mutable property bag that pairs a module's info with the car's fingerprint and ECU
 * architecture, plus bootloader, unlock and boot mode flags. It has no behaviour, and every value
 * stays at its default until a caller sets it.
 */
using System.Resources;
using UNI_Flash;

namespace DortaVan.Flasher.Services
{
    public class UniFlashModuleInfo
    {
        public string Fingerprint { get; set; }
        public string EcuArchitecture { get; set; }

        public ModuleInfo ModuleInfo { get; set; }

        public bool PatchedBtldPresent { get; set; }
        public string ManufacturingDate { get; set; }
        public string BootctrlVersion { get; set; }
        public bool UnknownBtldPatch { get; set; }
        public bool ThirdPartyUnlock { get; set; }
        public bool FemtoUnlock { get; set; }

        public bool NewBtldSecurity { get; set; }   
        public bool IsBootMode { get; set; }
    }
}
