/*
 * Exception signalling that a vehicle is not supported, with a reason (region or module) and,
 * optionally, the module info involved.
 */
using System;

namespace DortaVan.Flasher.Services.Models
{
    public class VehicleNotSupportedException : Exception
    {
        public enum ReasonType
        {
            UnsupportedRegion,
            UnsupportedModule
        }
        public ReasonType Reason { get; }

        public UniFlashModuleInfo ModuleInfo { get; }

        public VehicleNotSupportedException(ReasonType reason, UniFlashModuleInfo moduleInfo)
        {
            Reason = reason;
            ModuleInfo = moduleInfo;
        }

        public VehicleNotSupportedException(ReasonType reason)
        {
            Reason = reason;
        }

        /// <summary>
        /// The parameterless and message-only constructors leave Reason at its default,
        /// UnsupportedRegion, and ModuleInfo null.
        /// </summary>
        public VehicleNotSupportedException()
        {
        }

        public VehicleNotSupportedException(string message) : base(message)
        {
        }

        public VehicleNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
