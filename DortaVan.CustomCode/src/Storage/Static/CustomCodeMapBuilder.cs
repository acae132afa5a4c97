/*
 * Fluent builder that applies the selected or newest custom code release to a map image. Callers
 * set the map bytes, the module context and the development switches through the With methods, and
 * then call BuildAsync. BuildAsync validates all three inputs, extracts the map descriptor from
 * the bytes for the processor type, resolves the release for that descriptor and delegates to its
 * ApplyAsync. The inputs live in mutable fields, so one instance carries the state of a single
 * build. Initialize returns a fresh instance with the same services and no input.
 */
using System;
using System.Threading.Tasks;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Services;
using NLog;
using Newtonsoft.Json;

namespace DortaVan.CustomCode.Storage.Static
{
    public class CustomCodeMapBuilder : ICustomCodeMapBuilder
    {
        private readonly ICustomCodeResolver _customCodeResolver;
        private readonly IReferenceFileVersionExtractor _mapDescriptorExtractor;
        private byte[] _content;
        private CustomCodeContext _context;
        private CustomCodeDevelopmentSwitches _devSwitches;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public CustomCodeMapBuilder(ICustomCodeResolver customCodeResolver, IReferenceFileVersionExtractor mapDescriptorExtractor)
        {
            _customCodeResolver = customCodeResolver;
            _mapDescriptorExtractor = mapDescriptorExtractor;
        }
        
        /// <summary>
        /// All checks run before any lookup. Empty content, missing switches, a missing processor
        /// type or architecture, or an empty target version each throw InvalidOperationException.
        /// </summary>
        public async Task<CustomCodeMapBuilderResult> BuildAsync()
        {
            if (_content == null || _content.Length == 0)
            {
                throw new InvalidOperationException("Provided map content is invalid");
            }

            if (_devSwitches == null)
            {
                throw new InvalidOperationException("Dev switches should be filled");
            }

            if (string.IsNullOrEmpty(_context?.ProcessorType) || string.IsNullOrEmpty(_context?.EcuArchitecture))
            {
                throw new InvalidOperationException("Provided module info is invalid");
            }

            if (string.IsNullOrEmpty(_context.TargetCustomCodeVersion))
            {
                throw new InvalidOperationException("TargetCustomCodeVersion must be specified");
            }
            
            var descriptor = _mapDescriptorExtractor.Extract(_content, _context.ProcessorType);
            
            // The target text is split into version and level before resolution, so "v1.2-Public"
            // becomes version v1.2 with level Public.
            var customCode = await _customCodeResolver.ResolveNewestOrSelectedAsync(
                Changesets.CustomCodeId.FromString(_context.TargetCustomCodeVersion), 
                descriptor);
            
            Logger.Info("Applying Custom Code [{Version}] to File [{FileVersion}] with switches [{Switches}] with context [{Context}]", 
                customCode.Version, 
                customCode.MapDescriptor,
                _devSwitches,
                JsonConvert.SerializeObject(_context));

            // ApplyAsync modifies the array passed to WithContent in place.
            return await customCode.ApplyAsync(_content, _context, _devSwitches);
        }

        /// <summary>
        /// Returns this same builder so calls can chain; the array is stored by reference.
        /// </summary>
        public ICustomCodeMapBuilder WithContent(byte[] content)
        {
            _content = content;
            return this;
        }

        public ICustomCodeMapBuilder WithModuleInfo(CustomCodeContext moduleInfo)
        {
            _context = moduleInfo;
            return this;
        }
        
        public ICustomCodeMapBuilder WithDevelopmentSwitches(CustomCodeDevelopmentSwitches developmentSwitches)
        {
            _devSwitches = developmentSwitches;
            return this;
        }

        /// <summary>
        /// The new instance shares the resolver and extractor but none of the content, context or
        /// switches set here.
        /// </summary>
        public ICustomCodeMapBuilder Initialize()
        {
            return new CustomCodeMapBuilder(_customCodeResolver, _mapDescriptorExtractor);
        }
    }
}
