namespace DortaVan.Flasher.Services
{
    /// <summary>
    /// The integer values are fixed. Only 0 means success; -1 and 10 are distinct failures.
    /// </summary>
    public enum UniFlashExitCode : int
    {
        //Exit code 0 – Functionality successfully finished.
        Success = 0,

        //Exit code -1 – Error during functionality execution.
        Error = -1,

        // Coding is not allowed in the current session
        CodingNotAllowedInSession = 10,
    }
}
