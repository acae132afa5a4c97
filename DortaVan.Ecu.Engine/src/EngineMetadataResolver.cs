/*
 * Picks engine metadata for a control unit from three inputs in order: a fixed table mapping
 * swflId values to engine codes, then the swfk variant bytes, then the hwap variant bytes, each
 * checked against the repository's list. The first step that finds a record wins, and any
 * exception is logged and becomes a null result.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Ecu.Engine.Configuration;
using NLog;

namespace DortaVan.Ecu.Engine
{
    public class EngineMetadataResolver : IEngineMetadataResolver
    {
        private readonly IEngineMetadataTemplateRepository _repository;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public EngineMetadataResolver(IEngineMetadataTemplateRepository repository)
        {
            _repository = repository;
        }

        public async Task<EngineMetadata> ResolveAsync(byte[] hwapDifVariante, byte[] swfkDifVariante, string swflId)
        {
            try
            {
                var referenceData = await _repository.GetAsync();

                if (TryParseBySwflId(referenceData, swflId, out var result))
                {
                    return result;
                }

                var data = GetMetadata(referenceData, swfkDifVariante);
                // Hwap bytes are consulted only when swfk gives no match.
                return data is not null ? data : GetMetadata(referenceData, hwapDifVariante);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ResolveAsync error");
                return null;
            }
        }

        private bool TryParseBySwflId(List<EngineMetadata> referenceData, string swflId, out EngineMetadata result)
        {
            var engines = new Dictionary<string, string[]>
            {
                { "S58", new[] { "5C64", "78F7" } },
                { "S63", new[] { "4ACF" } }
            };

            var engineCode = "";

            foreach (var engine in engines)
            {
                // Comparison ignores case, and a null swflId becomes empty, matching no table
                // entry; the engine whose list holds the id supplies the code.
                if (engine.Value.Contains(swflId ?? "", StringComparer.InvariantCultureIgnoreCase))
                {
                    engineCode = engine.Key;
                    break;
                }
            }

            // EngineCode must equal the chosen code exactly, case included; the first record in
            // file order wins.
            result = referenceData.FirstOrDefault(x => x.EngineCode == engineCode);
            return result is not null;
        }

        private EngineMetadata GetMetadata(List<EngineMetadata> referenceData, byte[] difVariante)
        {
            if (difVariante is null || difVariante.Length == 0)
            {
                return null;
            }

            return referenceData.FirstOrDefault(x => IsMatch(x.EngineCode, difVariante));
        }

        private bool IsMatch(string engineCode, byte[] difVariante)
        {
            var variant = Encoding.ASCII.GetString(difVariante, 0, difVariante.Length);

            // Text before a "#" is dropped only when "#" is past the start, so "AB#XY" becomes
            // "#XY".
            var startPos = variant.IndexOf("#");
            if (startPos > 0)
            {
                variant = variant.Substring(startPos);
            }

            // The code must be followed by one non-digit, so S58 matches "S58_" but not "S580" or
            // a string ending in S58.
            var regex = new Regex($"{engineCode}[^0-9]", RegexOptions.Compiled);
            return regex.Match(variant).Success;
        }
    }
}
