/*
 * Fluent builder for UDS requests. Create binds an EcuConnectionContext, a service method such as
 * ReadDataByIdentifier or RoutineControl describes the request, and Build returns the EcuRequest
 * that IEcuConnection.Send takes. Every method except Build returns IEcuRequestBuilder, so the
 * calls chain.
 */
using static DortaVan.Ecu.Client.Connection.Contract.UDS_AddressFormat;
using static DortaVan.Ecu.Client.Connection.Contract.UDS_DiagCmd;
using static DortaVan.Ecu.Client.Connection.Contract.UDS_DynamicallyDefineDataIdentifierAction;
using static DortaVan.Ecu.Client.Connection.Contract.UDS_SuppressPositiveResponse;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Connection;

public interface IEcuRequestBuilder
{
    IEcuRequestBuilder Create(EcuConnectionContext context);

    IEcuRequestBuilder DiagnosticsSessionControl(UDS_DiagMode diagMode);

    IEcuRequestBuilder DefineByIdentifier(UDS_RecordIdentifier recordIdentifier,
        ushort[] ids,
        byte[] sourcePosIds,
        byte[] lengthsIds);

    IEcuRequestBuilder DefineByMemoryAddress(UDS_RecordIdentifier recordIdentifier,
        uint[] memoryAddress,
        uint[] memorySize);

    IEcuRequestBuilder ClearDynamicallyDefinedDataIdentifier(UDS_RecordIdentifier recordIdentifier);

    IEcuRequestBuilder ReadDataByIdentifier(UDS_RecordIdentifier recordIdentifier,
        int dataMinimumSize = 0);

    IEcuRequestBuilder RoutineControl(UDS_RoutineAction routineAction, UDS_RoutineIdentifier routineIdentifier, byte[] arguments);

    IEcuRequestBuilder TesterPresent();

    /// <summary>
    /// startAddress and size match IMemoryDataDefinition's StartAddress and Length; a byte Length
    /// converts implicitly to the uint size.
    /// </summary>
    IEcuRequestBuilder ReadMemoryByAddress(uint startAddress, uint size);

    EcuRequest Build();
}
