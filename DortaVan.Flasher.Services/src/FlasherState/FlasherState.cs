namespace DortaVan.Flasher.Services.FlasherState
{
    /// <summary>What the flasher must remember about one ECU (by VIN and serial) between connections.</summary>
    public class FlasherState
    {
        public bool PatchedBootloaderPresent { get; set; }
        public UnlockFlashSavepoint? UnlockSavepoint { get; set; }
    }
}
