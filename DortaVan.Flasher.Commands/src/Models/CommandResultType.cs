/*
 * Error is the zero member, so an unset Result reads as Error.
 */
namespace DortaVan.Flasher.Commands.Models
{
    public enum CommandResultType
    {
        Error,
        Warning,
        Completed
    }
}
