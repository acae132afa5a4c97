/*
 * Rebuilds dynamically defined data records on an ECU through the injected request builder and the
 * connection carried by the command. Handle runs three phases in order: it clears every record
 * identifier named in either definition dictionary, then defines records from memory addresses,
 * then defines records from other identifiers. Each later phase runs only while the earlier ones
 * succeeded. Every request is awaited before the next one is built, and the whole outcome
 * collapses to one success flag in DynamicallyDefineDataResult.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;
// ReSharper disable StringLiteralTypo

namespace DortaVan.Ecu.Client.Commands
{
    public class DynamicallyDefineDataCommandHandler : IRequestHandler<DynamicallyDefineDataCommand, DynamicallyDefineDataResult>
    {
        private readonly IEcuRequestBuilder _ecuRequestBuilder;
        private readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public DynamicallyDefineDataCommandHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<DynamicallyDefineDataResult> Handle(DynamicallyDefineDataCommand request, CancellationToken cancellationToken)
        {
            // Every record identifier is cleared before any definition is sent; if any clear
            // fails, neither define phase runs and the result is false.
            var result = await CleanDefinedDataAsync(request);
            // Memory definitions are always sent before identifier definitions; an empty
            // dictionary skips its phase and leaves the result unchanged.
            if (result && request.MemoryDataDefinitions.Any())
                result = await DefineDataByMemoryAddressessAsync(request.EcuConnection, request.MemoryDataDefinitions);
            
            if (result && request.IdentifierDefinitions.Any())
                result = await DefineDataByIdentifiersAsync(request.EcuConnection, request.IdentifierDefinitions);

            return new DynamicallyDefineDataResult(result);
        }

        private async Task<bool> CleanDefinedDataAsync(DynamicallyDefineDataCommand request)
        {
            // Keys from both dictionaries are concatenated, so a key present in both is cleared
            // twice; with no keys at all, All over the empty list returns true.
            var identifiers = request.MemoryDataDefinitions.Keys.Concat(request.IdentifierDefinitions.Keys).ToArray();
            var results = new List<EcuResponse>(identifiers.Length);

            // All clears are sent even after one fails, and their success is only checked once the
            // loop ends.
            foreach (var recordIdentifiers in identifiers)
            {
                var ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                    .ClearDynamicallyDefinedDataIdentifier(recordIdentifiers)
                    .Build();

                results.Add(await request.EcuConnection.Send(ecuRequest));
            }

            return results.All(x => x.Success);
        }

        private async Task<bool> DefineDataByIdentifiersAsync(IEcuConnection connection, Dictionary<UDS_RecordIdentifier, IEnumerable<IIdDataDefinition>> identifierDefinitions)
        {
            var ecuResponses = new List<EcuResponse>();
            // Each record identifier gets one DefineByIdentifier request built from three parallel
            // arrays, taken in the same order from idDefinitions.
            foreach (var (recordIdentifiers, idDefinitions) in identifierDefinitions)
            {
                var identifiers = idDefinitions.Select(x => x.Id).ToArray();
                var positions = idDefinitions.Select(x => x.Position).ToArray();
                var lengths = idDefinitions.Select(x => x.Length).ToArray();

                var request = _ecuRequestBuilder.Create(connection.Context)
                    .DefineByIdentifier(recordIdentifiers, identifiers, positions, lengths)
                    .Build();

                // Unlike the memory path, a failed response does not stop the loop, so every entry
                // is sent before the results are checked.
                ecuResponses.Add(await connection.Send(request));
            }

            return ecuResponses.All(x => x.Success);
        }

        private async Task<bool> DefineDataByMemoryAddressessAsync(IEcuConnection connection, Dictionary<UDS_RecordIdentifier, IEnumerable<IMemoryDataDefinition>> memoryDataDefinitions)
        {
            var ecuResponses = new List<EcuResponse>();
            foreach (var bufferItems in memoryDataDefinitions)
            {
                var startAddresses = bufferItems.Value.Select(x => x.StartAddress).ToArray();
                var lengths = bufferItems.Value.Select(x => (uint)x.Length).ToArray();

                var request = _ecuRequestBuilder.Create(connection.Context)
                    .DefineByMemoryAddress(bufferItems.Key, startAddresses, lengths)
                    .Build();

                var response = await connection.Send(request);
                // A response counts only if it succeeded and carries exactly three data bytes; the
                // first one that does not is logged and ends the loop, and later entries are not
                // sent.
                if (!response.Success || response.Data == null || response.Data.Length != 3)
                {
                    Logger.Error("Invalid response from ecu while trying to initialize logger buffer [{Buffer}] by memory addrs with params [{Params}]", bufferItems.Key, string.Join(", ", bufferItems.Value));
                    break;
                }

                ecuResponses.Add(response);
            }

            // The count check makes an early break return false even though every stored response
            // succeeded: with three entries and the second invalid, one response is stored and 1
            // != 3 gives false.
            return ecuResponses.All(x => x.Success) && ecuResponses.Count == memoryDataDefinitions.Count;
        }
    }
}
