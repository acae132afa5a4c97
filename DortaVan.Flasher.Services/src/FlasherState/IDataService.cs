/*
 * Loads and saves a FlasherState for each VIN and serial pair, and keeps an optional unlock
 * savepoint for the same pair. The savepoint enum records which part of the unlock flash succeeded
 * or failed.
 */
namespace DortaVan.Flasher.Services.FlasherState
{
    public interface IDataService
    {
        FlasherState Load(string vin, string serial);

        void Save(string vin, string serial, FlasherState flasherState);

        UnlockFlashSavepoint? GetUnlockSavepoint(string vin, string serial);

        void UnlockSavepoint(string vin, string serial, UnlockFlashSavepoint? flashSavepoint);

        void ClearUnlockSavepoint(string vin, string serial);
    }

    public enum UnlockFlashSavepoint
    {
        Part2Success,
        Part3Success,

        Part2Failed,
        Part3Failed,
        Part4Failed,
        Part1_5Failed,

        Part1_5Success
    }
}
