/*
 * Holds the reply data of each record read, keyed by identifier. When success is false it holds
 * only the records read before the first failure.
 */
using System.Collections.Generic;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class ReadDynamicallyDefinedDataResult : EcuCommandResultBase
    {
        public IReadOnlyDictionary<UDS_RecordIdentifier, byte[]> Data { get; }

        public ReadDynamicallyDefinedDataResult(bool success, IReadOnlyDictionary<UDS_RecordIdentifier, byte[]> data)
            : base(success)
        {
            Data = data;
        }
    }
}
