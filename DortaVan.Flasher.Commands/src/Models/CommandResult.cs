/*
 * Outcome of a command: a result type plus a message.
 */
namespace DortaVan.Flasher.Commands.Models
{
    public class CommandResult
    {
        /// <summary>
        /// With this constructor, Result stays at Error (the enum's zero value) and Message stays
        /// null.
        /// </summary>
        public CommandResult()
        {
        }

        public CommandResult(string message, CommandResultType result)
        {
            Message = message;
            Result = result;
        }

        public CommandResultType Result { get; set; }
        public string Message { get; set; }
    }
}
