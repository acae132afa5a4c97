/*
 * A CommandResult that also carries a message to broadcast. Both constructors copy Result and
 * Message from an existing result, and the two-argument constructor then sets MessageToBroadcast.
 */
using DortaVan.Flasher.Commands.Models;

namespace DortaVan.Models
{
    public class UserMessageCommandResult : CommandResult
    {
        public string MessageToBroadcast { get; set; }

        public UserMessageCommandResult(string messageToBroadcast, CommandResult commandResult)
            : this(commandResult)
        {
            MessageToBroadcast = messageToBroadcast;
        }

        public UserMessageCommandResult(CommandResult commandResult)
        {
            Result = commandResult.Result;
            Message = commandResult.Message;
        }
    }
}
