/*
 * Carries the memory and identifier definitions, each keyed by record identifier, together with
 * the connection passed to the base command, and marks the command as retryable. It replaces the
 * interface's retry defaults, so it asks for 3 attempts and a delay of 50 instead of 2 and 250.
 */
using System.Collections.Generic;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands;

public class DynamicallyDefineDataCommand : EcuCommand<DynamicallyDefineDataResult>, IRetryableRequest<DynamicallyDefineDataCommand, DynamicallyDefineDataResult>
{
    public Dictionary<UDS_RecordIdentifier, IEnumerable<IMemoryDataDefinition>> MemoryDataDefinitions { get; }
    public Dictionary<UDS_RecordIdentifier, IEnumerable<IIdDataDefinition>> IdentifierDefinitions { get; }

    public DynamicallyDefineDataCommand(IEcuConnection ecuConnection, Dictionary<UDS_RecordIdentifier, IEnumerable<IMemoryDataDefinition>> memoryDataDefinitions,
        Dictionary<UDS_RecordIdentifier, IEnumerable<IIdDataDefinition>> identifierDefinitions) : base(ecuConnection)
    {
        MemoryDataDefinitions = memoryDataDefinitions;
        IdentifierDefinitions = identifierDefinitions;
    }

    /// <summary>
    /// Because these are explicit implementations, the values are only seen when the command is
    /// used through the interface.
    /// </summary>
    int IRetryableRequest<DynamicallyDefineDataCommand, DynamicallyDefineDataResult>.RetryAttempts => 3;
    int IRetryableRequest<DynamicallyDefineDataCommand, DynamicallyDefineDataResult>.RetryDelay => 50;
}
