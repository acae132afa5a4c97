/*
 * Checks a template file provider by loading it through a repository of its own and then applying
 * content rules. The first broken rule throws a LoggerException with a message key and, where one
 * is known, the definition code. On success nothing is returned.
 */
using DortaVan.Cache.Repositories;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Ecu.Logger.Configuration.Templates.Files.Storage;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using System.Threading.Tasks;
using System.Linq;
using System;
using DortaVan.Expressions;

namespace DortaVan.Ecu.Logger.Configuration.Templates.Files
{
    public class TemplateFileValidator : ITemplateFileValidator
    {
        private readonly IExpressionEvaluator _expressionEvaluator;

        public TemplateFileValidator(IExpressionEvaluator expressionEvaluator)
        {
            _expressionEvaluator = expressionEvaluator;
        }
        public async Task EnsureValidAsync(ITemplateFileProvider templateFileProvider)
        {
            // An unreadable provider fails at once, before any record is loaded.
            if (!templateFileProvider.CanRead())
                throw new LoggerException("CouldNotReadTemplateFileProvider");

            // The repository reads only this one provider, with a new in-memory cache for this
            // call.
            var repository = new TemplateFileRepository(_expressionEvaluator, new[] { templateFileProvider }, new InMemoryHashedRepository<RecordsCollection>());

            var locators = await repository.GetLocatorsAsync();
            var conversions = await repository.GetUnitConversionsAsync();
            var definitions = await repository.GetDefinitionsAsync();
            var displayDefinitions = await repository.GetDisplayDefinitionsAsync();

            if (!locators.Any())
                throw new LoggerException("LoggerFileTemplateMustHaveAnyLocators");

            if (!definitions.Any())
                throw new LoggerException("LoggerFileTemplateMustHaveAnyDefinitions");

            // Every group except StaticUnits must use one default unit, so a group whose
            // definitions mix two units fails.
            if (!definitions.Where(x => x.Group != "StaticUnits").GroupBy(x => x.Group).All(x => x.Select(a => a.Unit).Distinct().Count() == 1))
                throw new LoggerException("LoggerDefinitionsMustHaveTheSameDefaultUnitWithinSingleGroup");

            foreach (var definition in definitions)
            {
                // Each definition needs at least one locator and a display definition that carry
                // its code.
                if(!locators.Any(x=>x.DefinitionCode == definition.Code))
                    throw new LoggerException("LoggerDefinitionMustHaveAtLeastSingleLocator", definition.Code);

                if(!displayDefinitions.Any(x=>x.DefinitionCode == definition.Code))
                    throw new LoggerException("LoggerDefinitionMustHaveDisplayDefinition", definition.Code);
            }

            foreach (var locator in locators)
            {
                // A locator addresses its parameter either by id or by address, never both.
                // Address locators also need a non-empty A2L value.
                if (locator.EcuParamId != null && locator.EcuParamAddress != null)
                    throw new LoggerException("LoggerLocatorCanOnlyHaveIdOrAddress", locator.DefinitionCode);

                if (locator.EcuParamAddress != null && string.IsNullOrEmpty(locator.A2L))
                    throw new LoggerException("LoggerLocatorWithAddressMustHaveA2L", locator.DefinitionCode);

                // The data length must be 1, 2 or 4 bytes.
                if (!locator.DataLength.In((byte)1, (byte)2, (byte)4))
                    throw new LoggerException("LoggerLocatorMustHaveValidDataLength", locator.DefinitionCode);

                // An empty or null version is allowed. Otherwise the text is lowercased and every
                // "v" removed before parsing, so "V1.2" passes as 1.2, while "v1" fails because
                // Version.TryParse needs at least a major and a minor part.
                if(!string.IsNullOrEmpty(locator.CustomCodeVersion) && !Version.TryParse(locator.CustomCodeVersion.ToLower().Replace("v",""), out var result))
                    throw new LoggerException("LoggerLocatorMustHaveValidCustomCodeVersion", locator.DefinitionCode);
            }
        }
    }
}
