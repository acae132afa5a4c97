/*
 * Pairs one DDDI buffer identifier with the pointers packed into it. Each constructor fills only
 * one of the two lists and leaves the other null, so a reader must check which list is set.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using System;
using System.Collections.Generic;

namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    public class LoggerDefinitionBufferDistribution
    {
        public UDS_RecordIdentifier Buffer { get; }
        public IReadOnlyList<AddressGroupPointer> AddressGroupPointers { get; }
        public IReadOnlyList<IdPointer> IdPointers { get; }

        /// <summary>
        /// This is the address-group form; IdPointers stays null.
        /// </summary>
        public LoggerDefinitionBufferDistribution(UDS_RecordIdentifier buffer, IReadOnlyList<AddressGroupPointer> addressGroupPointers)
        {
            Buffer = buffer;
            AddressGroupPointers = addressGroupPointers;
        }
        public LoggerDefinitionBufferDistribution(UDS_RecordIdentifier buffer, IReadOnlyList<IdPointer> idPointers)
        {
            Buffer = buffer;
            IdPointers = idPointers;
        }
    }
}
