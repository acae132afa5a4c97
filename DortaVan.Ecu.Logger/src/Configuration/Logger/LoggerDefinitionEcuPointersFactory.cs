/*
 * Turns logger definitions into pointers for reading them from the ECU, using locator templates
 * fetched for the module's installed custom code version and A2L. Both public methods share one
 * lookup that pairs each definition with its locators by code. Address locators are then packed
 * into groups of nearby addresses, while id locators become one pointer each, ordered by id.
 */
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    public class LoggerDefinitionEcuPointersFactory : ILoggerDefinitionEcuPointersFactory
    {
        private readonly ILoggerDefinitionLocatorTemplateRepository _locatorRepository;

        public LoggerDefinitionEcuPointersFactory(ILoggerDefinitionLocatorTemplateRepository locatorRepository)
        {
            _locatorRepository = locatorRepository;
        }

        /// <summary>
        /// Uses each definition's first locator that has an address and no id, drops definitions
        /// without one, and starts grouping with a span of 12.
        /// </summary>
        public async Task<IReadOnlyList<AddressGroupPointer>> CreateAddressGroupPointersAsync(IReadOnlyList<LoggerDefinitionRecord> definitions, LoggerCarModuleInfo moduleInfo)
        {
            var definitionLocatorAssigments = await GetDefinitionLocatorAssigmentsAsync(moduleInfo, definitions);
            var idsAndLocators = definitionLocatorAssigments.Select(d =>
            {
                return (d.Item1, d.Item2.FirstOrDefault(l => l.EcuParamAddress.HasValue && !l.EcuParamId.HasValue));
            }).Where(x => x.Item2 != null).OrderBy(x => x.Item2.EcuParamAddress);
            return CreateAddressGroupPointers(idsAndLocators.ToList(), 12);
        }

        /// <summary>
        /// Takes the first locator with an id and no address and makes one ungrouped IdPointer per
        /// definition.
        /// </summary>
        public async Task<IReadOnlyList<IdPointer>> CreateIdPointersAsync(IReadOnlyList<LoggerDefinitionRecord> definitions, LoggerCarModuleInfo moduleInfo)
        {
            var definitionLocatorAssigments = await GetDefinitionLocatorAssigmentsAsync(moduleInfo, definitions);
            var idsAndLocators = definitionLocatorAssigments.Select(d =>
            {
                return (d.Item1, d.Item2.FirstOrDefault(l => !l.EcuParamAddress.HasValue && l.EcuParamId.HasValue));
            }).Where(x => x.Item2 != null).OrderBy(x => x.Item2.EcuParamId);

            return idsAndLocators.Select(x => new IdPointer(x.Item1, x.Item2)).ToList();
        }

        /// <summary>
        /// Throws InvalidOperationException when the module has no A2L. Definitions whose code
        /// matches no locator are left out.
        /// </summary>
        private async Task<IEnumerable<(LoggerDefinitionRecord, List<LoggerDefinitionLocatorRecord>)>> GetDefinitionLocatorAssigmentsAsync(LoggerCarModuleInfo moduleInfo, IReadOnlyList<LoggerDefinitionRecord> definitions)
        {
            var a2l = moduleInfo.A2L;
            if (a2l == null)
            {
                throw new InvalidOperationException("CannotResolveDefinitionLocatorsWithoutA2l");
            }

            var locators = await _locatorRepository.GetAsync(moduleInfo.CustomCodeVersionInstalled, a2l);
            return definitions.Select(d => (d, locators.Where(l => l.DefinitionCode == d.Code).ToList())).Where(d => d.Item2.Any());
        }

        /// <summary>
        /// Each new address is measured against the first pointer of the current group, so a group
        /// spans at most blockSize from its lowest address. With blockSize 12, addresses 100, 108
        /// and 112 share a group (112 - 100 = 12 is not greater), while 113 starts a new one.
        /// </summary>
        private List<AddressGroupPointer> CreateAddressGroupPointers(List<(LoggerDefinitionRecord, LoggerDefinitionLocatorRecord)> eligible, int blockSize)
        {
            var groups = new List<AddressGroupPointer>();
            var current = new List<AddressPointer>();
            // With no eligible items this first group stays empty and is filtered out below, so
            // the result is an empty list.
            groups.Add(new AddressGroupPointer(current));
            foreach (var item in eligible.OrderBy(x => x.Item2.EcuParamAddress))
            {
                var previous = current.FirstOrDefault();
                if (current.Any())
                {
                    if ((item.Item2.EcuParamAddress!.Value - previous.Address) > blockSize)
                    {
                        current = new List<AddressPointer>();
                        groups.Add(new AddressGroupPointer(current));
                    }
                }

                current.Add(new AddressPointer(item.Item1, item.Item2));
            }

            var groupsWithPointers = groups.Where(g => g.AddressPointers.Any()).ToList();
            // More than 39 groups causes a full rebuild with the span widened by 2 (14, 16, ...).
            // Once blockSize reaches 128, the result is returned however many groups it has.
            if (groupsWithPointers.Count > 39 && blockSize < 128)
            {
                var newBlockSize = blockSize + 2;
                groupsWithPointers = CreateAddressGroupPointers(eligible, newBlockSize);
            }

            return groupsWithPointers;
        }
    }
}
