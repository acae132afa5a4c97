using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Commands;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger
{
    /// <summary>
    /// Defines the distribution's buffers on one module and reads them back. Each buffer holds its
    /// address groups first, then its identifier values. Identifier values come big-endian; memory
    /// comes in the ECU's own order (big-endian on PPC), so those bytes are reversed for the
    /// little-endian IPointer.Convert.
    /// </summary>
    public class ModuleDataReader : IModuleDataReader
    {
        private readonly ICommunicationModuleIdProvider _communicationModuleIdProvider;
        private readonly IMediator _mediator;
        private readonly IEcuConnection _connection;
        private readonly string _vin;
        private readonly LoggerDefinitionBuffersDistribution _distribution;
        private readonly List<(UDS_RecordIdentifier Buffer, IPointer Pointer, int Offset, bool Reverse)> _slots = new();

        public IReadOnlyList<LoggerDefinitionRecord> HandledDefinitions { get; }

        public IReadOnlyList<DynamicLoggerDefinitionRecord> HandledDynamicDefinitions => _distribution.DynamicDefinitions;

        public ModuleId ModuleId { get; }

        public ModuleDataReader(ICommunicationModuleIdProvider communicationModuleIdProvider,
            IMediator mediator,
            IEcuRequestBuilder ecuRequestBuilder,
            IEcuConnection connection,
            ModuleId moduleId,
            string ecuArchitecture,
            string vin,
            LoggerDefinitionBuffersDistribution distribution)
        {
            _communicationModuleIdProvider = communicationModuleIdProvider;
            _mediator = mediator;
            _connection = connection;
            _vin = vin;
            _distribution = distribution;
            ModuleId = moduleId;

            var reverseMemory = ecuArchitecture == "PPC";
            foreach (var (buffer, bufferDistribution) in distribution.BuffersDefinitions)
            {
                var offset = 0;
                foreach (var group in bufferDistribution.AddressGroupPointers ?? [])
                {
                    foreach (var pointer in group.AddressPointers)
                    {
                        _slots.Add((buffer, pointer, offset + (int)(pointer.Address - group.StartAddress), reverseMemory));
                    }

                    offset += group.Length;
                }

                foreach (var pointer in bufferDistribution.IdPointers ?? [])
                {
                    _slots.Add((buffer, pointer, offset, true));
                    offset += pointer.Length;
                }
            }

            HandledDefinitions = _slots.Select(x => x.Pointer.Definition).ToList();
        }

        private ModuleId CommunicationModuleId => _communicationModuleIdProvider.GetModuleId(ModuleId);

        public async Task InitializeAsync()
        {
            var initialized = await _mediator.Send(new InitializeModuleCommand(_connection) { ModuleId = CommunicationModuleId });
            if (!initialized.Success)
            {
                throw new LoggerException(LoggerException.ErrorCodes.CannotInitializeModule, ModuleId.ToString());
            }

            var buffers = _distribution.BuffersDefinitions;
            var defined = await _mediator.Send(new DynamicallyDefineDataCommand(_connection,
                buffers.Where(x => x.Value.AddressGroupPointers != null)
                    .ToDictionary(x => x.Key, x => x.Value.AddressGroupPointers.Cast<IMemoryDataDefinition>()),
                buffers.Where(x => x.Value.IdPointers != null)
                    .ToDictionary(x => x.Key, x => x.Value.IdPointers.Cast<IIdDataDefinition>())));
            if (!defined.Success)
            {
                throw new LoggerException(LoggerException.ErrorCodes.CannotInitializeModule, ModuleId + " buffers");
            }
        }

        /// <summary>
        /// Master and slave share one connection, so each reader points it at its module before use.
        /// </summary>
        public void EnsureValidModuleSelected()
        {
            if (_connection.Context.ActiveModule != CommunicationModuleId)
            {
                _connection.Context.UpdateActiveModule(CommunicationModuleId);
            }
        }

        public async Task EnsureValidCarConnectedAsync()
        {
            var result = await _mediator.Send(new GetVinQuery(_connection));
            if (string.IsNullOrEmpty(result?.VIN))
            {
                throw new LoggerException(LoggerException.ErrorCodes.CannotIdentifyCarByVin);
            }

            // The ECU's text may carry padding around the 17 characters.
            if (!result.VIN.Contains(_vin, StringComparison.OrdinalIgnoreCase))
            {
                throw new LoggerException(LoggerException.ErrorCodes.VinMismatchDetected, result.VIN);
            }
        }

        public async Task<IReadOnlyDictionary<UDS_RecordIdentifier, byte[]>> ReadAsync()
        {
            var result = await _mediator.Send(new ReadDynamicallyDefinedDataQuery(_distribution.BuffersDefinitions.Keys.ToArray(), _connection));
            if (!result.Success)
            {
                throw new LoggerException(LoggerException.ErrorCodes.CannotReadData, ModuleId.ToString());
            }

            return result.Data;
        }

        /// <summary>
        /// Order follows the read layout (Time and DeltaTime keep 0 and 1), then the dev channels
        /// and the computed channels that their inputs allow.
        /// </summary>
        public LogMeasurements GetMeasurements(IReadOnlyDictionary<UDS_RecordIdentifier, byte[]> data)
        {
            var measurements = new SortedSet<LogMeasurement>(LogMeasurement.LogMeasurementComparer.Instance);
            for (var i = 0; i < _slots.Count; i++)
            {
                var (buffer, pointer, offset, reverse) = _slots[i];
                var bytes = data[buffer];
                if (offset + pointer.Locator.DataLength > bytes.Length)
                {
                    throw new LoggerException(LoggerException.ErrorCodes.CannotConvertDefinitionData, pointer.Definition.Code);
                }

                var raw = pointer.Slice(ref offset, bytes).ToArray();
                if (reverse)
                {
                    Array.Reverse(raw);
                }

                var definition = pointer.Definition;
                measurements.Add(new LogMeasurement(definition.Code, definition.Name, definition.A2lMeasurementName,
                    definition.Group, definition.Unit, pointer.Convert(raw), pointer.Locator.Precision, i + 2));
            }

            foreach (var devDefinition in _distribution.DevDefinitions)
            {
                measurements.Add(devDefinition.ProduceMeasurement());
            }

            foreach (var dynamicDefinition in _distribution.DynamicDefinitions)
            {
                if (dynamicDefinition.TryProduceMeasurement(measurements, out var measurement))
                {
                    measurements.Add(measurement);
                }
            }

            return new LogMeasurements(measurements);
        }
    }
}
