/*
 * Defines the exception for ECU connection failures. It carries a string error code, taken from
 * the nested constants, and optional extra text, and both are folded into the message.
 */
using System;

namespace DortaVan.Ecu.Client.Connection
{
    public class EcuConnectionException : Exception
    {
        public static class ErrorCodes
        {
            /// <summary>
            /// Each code's value is its own name, so ErrorCodes.ConnectionLost equals the string
            /// "ConnectionLost".
            /// </summary>
            public const string ConnectionLost = nameof(ConnectionLost);
            public const string CouldNotConnect = nameof(CouldNotConnect);
        }

        public string ErrorCode { get; }
        public string AdditionalMessage { get; }
        /// <summary>
        /// The message is the code alone, or the code followed by ": [text]" when extra text is
        /// given; for example CouldNotConnect with "refused" gives "CouldNotConnect: [refused]".
        /// </summary>
        public EcuConnectionException(string errorCode, string additionalMessage = null) : base(errorCode +
            (!string.IsNullOrEmpty(additionalMessage) ? $": [{additionalMessage}]" : ""))
        {
            ErrorCode = errorCode;
            AdditionalMessage = additionalMessage;
        }
    }
}
