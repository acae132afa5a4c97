/*
 * Builds the buffer layout for a logger session. It asks the pointers factory for address-group
 * pointers and id pointers, and drops any id pointer whose definition code an address pointer
 * already covers. It then keeps only the dynamic definitions that can work from the resolved
 * definitions. Address groups are packed first and id pointers after them, both from one shared
 * queue of buffers, greedily in list order with at most 249 bytes per buffer. Running out of
 * buffers throws a LoggerException naming the parameters left unplaced.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dev;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    public class LoggerDefinitionBuffersDistributionFactory : ILoggerDefinitionBuffersDistributionFactory
    {
        /// <summary>
        /// This is the largest sum of pointer lengths allowed in one buffer.
        /// </summary>
        private const int MaxBufferDataSize = 249;
        /// <summary>
        /// There are 14 buffers in all, handed out in this order.
        /// </summary>
        private static readonly UDS_RecordIdentifier[] Buffers =
        {
            UDS_RecordIdentifier.MG1_DDDI_0,
            UDS_RecordIdentifier.MG1_DDDI_1,
            UDS_RecordIdentifier.MG1_DDDI_2,
            UDS_RecordIdentifier.MG1_DDDI_3,
            // Further free identifiers of the DDDI range (DortaVan.Ecu.Client names the first four only).
            (UDS_RecordIdentifier)0xF304,
            (UDS_RecordIdentifier)0xF305,
            (UDS_RecordIdentifier)0xF306,
            (UDS_RecordIdentifier)0xF307,
            (UDS_RecordIdentifier)0xF308,
            (UDS_RecordIdentifier)0xF309,
            (UDS_RecordIdentifier)0xF30A,
            (UDS_RecordIdentifier)0xF30B,
            (UDS_RecordIdentifier)0xF30C,
            (UDS_RecordIdentifier)0xF30D
        };

        private readonly ILoggerDefinitionEcuPointersFactory _loggerDefinitionEcuPointersFactory;
        private readonly IDevLoggerDefinitionRepository _devLoggerDefinitionRepository;

        public LoggerDefinitionBuffersDistributionFactory(ILoggerDefinitionEcuPointersFactory loggerDefinitionEcuPointersFactory, IDevLoggerDefinitionRepository devLoggerDefinitionRepository)
        {
            _loggerDefinitionEcuPointersFactory = loggerDefinitionEcuPointersFactory;
            _devLoggerDefinitionRepository = devLoggerDefinitionRepository;
        }

        public async Task<LoggerDefinitionBuffersDistribution> CreateAsync(IReadOnlyList<LoggerDefinitionRecord> selection, IReadOnlyList<DynamicLoggerDefinitionRecord> dynamicSelection, LoggerCarModuleInfo moduleInfo)
        {
            var addressGroupPointers = await _loggerDefinitionEcuPointersFactory.CreateAddressGroupPointersAsync(selection, moduleInfo);
            var idPointers = await CreateIdPointersAsync(selection, addressGroupPointers, moduleInfo);
            // Dev definitions depend only on the module, not on the selection.
            var devDefinitions = _devLoggerDefinitionRepository.Create(moduleInfo);
            var dynamicLoggerDefinitions = CreateDynamicLoggerDefinitions(addressGroupPointers, idPointers, dynamicSelection);
            // Both distribution calls drain this one queue, so id pointers continue with the
            // buffers the address groups left unused.
            var leftBuffers = new Queue<UDS_RecordIdentifier>(Buffers);

            // A null result, meaning no buffer was left, becomes an empty sequence. Each group's
            // length counts as one item, and its error names are the names of all its address
            // pointers.
            var groupDistribution = DistributeDataDefinitions(addressGroupPointers, leftBuffers, x => x.Length, x => x.AddressPointers.Select(a => a.Definition.Name))?
                .Select(x => new LoggerDefinitionBufferDistribution(x.Key, x.Value)) ?? Enumerable.Empty<LoggerDefinitionBufferDistribution>();

            var idDistribution = DistributeDataDefinitions(idPointers, leftBuffers, x => x.Length, x => new[] { x.Definition.Name })?
                .Select(x => new LoggerDefinitionBufferDistribution(x.Key, x.Value)) ?? Enumerable.Empty<LoggerDefinitionBufferDistribution>();

            // Keys cannot collide, because every buffer comes off the queue once.
            var buffersDistribution = groupDistribution.Concat(idDistribution).ToDictionary(x => x.Buffer, x => x);

            return new LoggerDefinitionBuffersDistribution(devDefinitions, dynamicLoggerDefinitions, buffersDistribution);
        }
        private IReadOnlyList<DynamicLoggerDefinitionRecord> CreateDynamicLoggerDefinitions(IReadOnlyList<AddressGroupPointer> addressGroupPointers, IReadOnlyList<IdPointer> idPointers, IReadOnlyList<DynamicLoggerDefinitionRecord> dynamicSelection)
        {
            // The supported definitions are every definition reachable through an address pointer
            // or an id pointer. CanHandle on each dynamic record decides against this list.
            var supportedDefs = addressGroupPointers.SelectMany(x => x.AddressPointers).Select(x => x.Definition).Concat(idPointers.Select(x => x.Definition)).ToList();
            return dynamicSelection.Where(x => x.CanHandle(supportedDefs)).ToList();
        }
        private async Task<IReadOnlyList<IdPointer>> CreateIdPointersAsync(IReadOnlyList<LoggerDefinitionRecord> selection, IReadOnlyList<AddressGroupPointer> addressGroupPointers, LoggerCarModuleInfo moduleInfo)
        {
            var addressPointers = addressGroupPointers.SelectMany(a => a.AddressPointers).ToList();
            // Matching is by definition code, so a parameter that can be read both ways is read
            // through its address group only.
            return (await _loggerDefinitionEcuPointersFactory.CreateIdPointersAsync(selection, moduleInfo)).Where(i => !addressPointers.Any(a => a.Definition.Code == i.Definition.Code)).ToList();
        }
        /// <summary>
        /// Greedy packing: lengths accumulate, and when the running sum passes 249 the item moves
        /// to the next buffer, which restarts the count at its length. Example with lengths 100,
        /// 100, 60: the sums are 100, 200, 260, so the first two items go to buffer A and the third
        /// opens B with a count of 60. The method returns null only when no buffer is free at the
        /// start.
        /// </summary>
        private Dictionary<UDS_RecordIdentifier, List<T>> DistributeDataDefinitions<T>(IEnumerable<T> definitions, Queue<UDS_RecordIdentifier> leftBuffers, System.Func<T, int> lengthProvider, System.Func<T, IEnumerable<string>> namesProvider)
        {
            var byteCounter = 0;
            // A buffer is taken up front, even for an empty list, so id pointers never share a
            // buffer with address groups.
            if (!leftBuffers.TryDequeue(out var buffer))
                return null;

            var distribution = new Dictionary<UDS_RecordIdentifier, List<T>>();
            foreach (var def in definitions)
            {
                var length = lengthProvider(def);
                byteCounter += length;

                if (byteCounter > MaxBufferDataSize)
                {
                    if (!leftBuffers.TryDequeue(out buffer))
                        throw CreateCannotDistributeLoggerParamsException(definitions, namesProvider, distribution);

                    byteCounter = length;
                }
                // The list for a buffer is created the first time that buffer receives an item.
                if (!distribution.TryGetValue(buffer, out var bufferDistribution))
                    distribution[buffer] = new List<T>();

                distribution[buffer].Add(def);
            }

            return distribution;
        }
        private static LoggerException CreateCannotDistributeLoggerParamsException<T>(IEnumerable<T> definitions, System.Func<T, IEnumerable<string>> namesProvider, Dictionary<UDS_RecordIdentifier, List<T>> distribution)
        {
            // The message lists the names of every item not yet placed, including the one that
            // overflowed. It relies on Except, so it depends on T's equality.
            return new LoggerException("CannotDistributeLoggerParams", string.Join(", ", definitions.Except(distribution.SelectMany(x => x.Value)).SelectMany(x => namesProvider(x))));
        }
    }
}
