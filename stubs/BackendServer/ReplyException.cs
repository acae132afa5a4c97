// Part of the stand-in for the vendor's servers: a refusal answered with a status and an ErrorResponse body.
using System;

namespace BackendServer
{
    public class ReplyException : Exception
    {
        public ReplyException(int status, string type, string message) : base(message)
        {
            Status = status;
            Type = type;
        }

        public int Status { get; }

        public string Type { get; }
    }
}
