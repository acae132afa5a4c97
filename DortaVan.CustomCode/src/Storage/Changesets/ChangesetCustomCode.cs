/*
 * Represents one custom code release and applies it to a map image in place. ApplyAsync runs its
 * steps in a fixed order, each gated by a development switch: the changeset bytes, the initial
 * option values, the Labas offsets and the VIN characters. The Dif Variante tags come last and run
 * on every call. An exception in any step stops the remaining steps and turns into a failed
 * result, which still carries the partly modified map. The content object supplies the changeset
 * bytes lazily along with the VIN and offset addresses, and injected resolvers supply the initial
 * values and their addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Configuration;
using DortaVan.CustomCode.Extensions;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Storage.Static;
using NLog;
using Newtonsoft.Json;

namespace DortaVan.CustomCode.Storage.Changesets
{
    /// <summary>
    /// Represents a Custom Code in format of a simple sim changeset (changeset.sim)
    /// </summary>
    public class ChangesetCustomCode : ICustomCode
    {
        private readonly CustomCodeChangesetContent _content;
        private readonly IDifVarianteApplier _difVarianteApplier;
        private readonly ICustomCodeOptionValueResolver _valueResolver;
        private readonly ICustomCodeOptionAddressResolver _addressResolver;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public CustomCodeId Version => _content.Key;

        public ReferenceFileVersion MapDescriptor { get; }
        public string ReleaseNotes => _content.ReleaseNotes;
        public string ReleasedAtUtc => _content.ReleasedAtUtc;

        public ChangesetCustomCode(CustomCodeChangesetContent content, 
            ReferenceFileVersion descriptor, 
            IDifVarianteApplier difVarianteApplier,
            ICustomCodeOptionValueResolver valueResolver,
            ICustomCodeOptionAddressResolver addressResolver)
        {
            _content = content;
            MapDescriptor = descriptor;
            _difVarianteApplier = difVarianteApplier;
            _valueResolver = valueResolver;
            _addressResolver = addressResolver;
        }

        /// <summary>
        /// The map is modified in place and returned as Content in both the success result and the
        /// error result, so after a failure it may already hold some changes.
        /// </summary>
        public async Task<CustomCodeMapBuilderResult> ApplyAsync(
            byte[] map, 
            CustomCodeContext context,
            CustomCodeDevelopmentSwitches switches)
        {
            try
            {
                if (switches.WithPstChanges)
                {
                    await ApplyCustomCodeChangesetContentAsync(map);
                }

                if (switches.WithCustomCodeInitialValues)
                {
                    await ApplyInitialCustomCodeOptions(map, context);
                }

                if (switches.WithLabasOffsets)
                {
                    ApplyLabasOffsets(map, context);
                }

                if (switches.WithVin)
                {
                    ApplyVinAddresses(map, context);
                }
                
                // This step has no switch of its own; only its CC version tag depends on
                // WithPstChanges.
                ApplyDifVarianteTags(map, context, switches);

                return SuccessResult(map);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Could not apply ccc file");
                return ErrorResult(ex, map);
            }
        }

        /// <summary>
        /// Resolves each initial value's A2L characteristic to a static address for this descriptor
        /// and custom code version, converts the bytes for Aurix, and writes them. A value with no
        /// address is logged and skipped, and it does not count as an error. Write failures are
        /// collected so that every value is attempted, and then one CustomCodeException lists all
        /// of them.
        /// </summary>
        private async Task ApplyInitialCustomCodeOptions(byte[] map, CustomCodeContext context)
        {
            var initialValues = await _valueResolver.GetAllFirstValuesForInitialApplyAsync();
            this.Log($"Applying [{initialValues.Count}] initial values...");

            var errors = new List<string>();

            foreach (var value in initialValues)
            {
                // Get static A2l address, do not use supplied cache for application of initial values
                var address = await _addressResolver.TryResolveAsync(
                    MapDescriptor.A2L,
                    Version.Version,
                    value.A2lCharacteristic);

                if (address == null)
                {
                    this.Log($"Address is invalid for initial value:\n{value.A2lCharacteristic}");
                    continue;
                }

                try
                {
                    this.Log($"Applying initial value:\n{JsonConvert.SerializeObject(value, Formatting.Indented)}");
                    var valueToApply = GetValueToApply(context, value);
                    map.Apply(address.Value, valueToApply);
                }
                catch (Exception e)
                {
                    errors.Add($"Could not apply [{value.A2lCharacteristic}] with value length [{value.Value.Length}] to Address [{address.Value}] because [{e.Message}]");
                    Logger.Error(e, "Could not apply [{A2lName}] with [{Value}] to Address [{Address}] to stock map for configuration [{Context}]", 
                        value.A2lCharacteristic, string.Join(", ", value.Value), address.Value, JsonConvert.SerializeObject(context));
                }
            }

            if (errors.Any())
            {
                throw new CustomCodeException("CannotApplyInitialOptions", string.Join("\r\n", errors));
            }
        }

        /// <summary>
        /// For Aurix each element is byte-swapped, so a 16-bit value {0x01, 0x02} is written as
        /// {0x02, 0x01}. The architecture check here ignores case, unlike the exact "AURIX" and
        /// "PPC" checks in the Labas and VIN steps. For other architectures the stored bytes are
        /// used as they are.
        /// </summary>
        private static byte[] GetValueToApply(CustomCodeContext context, CustomCodeOptionInitialDefinitionValue value)
        {
            if (context.EcuArchitecture?.ToUpper() == "AURIX")
            {
                return value.Value.ChangeMapEndianness(value.BitSize, value.Signed);
            }

            return value.Value;
        }

        /// <summary>
        /// A Femto unlock takes precedence over a third-party unlock. Femto tags both DST and PST,
        /// while a third-party unlock tags only PST.
        /// </summary>
        private void ApplyDifVarianteTags(byte[] data, CustomCodeContext context, CustomCodeDevelopmentSwitches switches)
        {
            this.Log("Checking for third party unlock...");

            if (context.FemtoUnlock)
            {
                this.Log("ECU has Femto unlock, adding tag to PST Dif Variante");
                _difVarianteApplier.Apply(data, context.EcuArchitecture, EcuSection.DST, "FEMTO");
                _difVarianteApplier.Apply(data, context.EcuArchitecture, EcuSection.PST, "FEMTO");
            }
            else if (context.ThirdPartyUnlock)
            {
                this.Log("ECU has third party unlock, adding tag to PST Dif Variante");
                _difVarianteApplier.Apply(data, context.EcuArchitecture, EcuSection.PST, "MGF_3PU");
            }
            else
            {
                this.Log("ECU does not have third party unlock, no tag needed...");
            }
            
            if (switches.WithPstChanges)
            {
                this.Log("Applying custom code version {version}, adding tag to PST Dif Variante...", Version);
                _difVarianteApplier.Apply(data, context.EcuArchitecture, EcuSection.PST, $"CC{Version.Version}");    
            }
        }

        /// <summary>
        /// Issues holds the full exception text, including the stack trace.
        /// </summary>
        private CustomCodeMapBuilderResult ErrorResult(Exception ex, byte[] map)
        {
            return new CustomCodeMapBuilderResult
            {
                Success = false,
                Content = map,
                Issues = new List<string> {ex.ToString()},
                CustomCodeServerId = _content.CustomCodeServerId
            };
        }
        
        private CustomCodeMapBuilderResult SuccessResult(byte[] map)
        {
            return new CustomCodeMapBuilderResult
            {
                Success = true,
                Content = map,
                Issues = new List<string>(),
                CustomCodeServerId = _content.CustomCodeServerId
            };
        }

        /// <summary>
        /// Writes each 32-bit offset value at its key address, in ascending address order.
        /// BitConverter produces host byte order, and for PPC that order is reversed; on a
        /// little-endian host, 0x12345678 is written as 12 34 56 78. Any architecture other than
        /// exactly "PPC" or "AURIX" keeps host order.
        /// </summary>
        private void ApplyLabasOffsets(byte[] map, CustomCodeContext context)
        {
            if (context.EcuArchitecture == "AURIX")
            {
                this.Log("Labas offset not needed on Aurix, skipping...");
                return;
            }
            
            this.Log($"Applying [{_content.LabasOffset.Count}] Labas offset address(es) to DST...");
            foreach (var pair in _content.LabasOffset.OrderBy(x => x.Key))
            {
                this.Log($"Applying Labas offset [0x{pair.Value:X08}] to DST at [0x{pair.Key:X08}]...");
                var valueAsBytes = BitConverter.GetBytes(pair.Value);

                // For PPC ECUs, the byte order is reversed
                if (context.EcuArchitecture == "PPC")
                {
                    Array.Reverse(valueAsBytes);
                }
                
                Array.Copy(valueAsBytes, 0, map, pair.Key, valueAsBytes.Length);
            }
        }
        
        /// <summary>
        /// Writes the last N characters of the 17-character VIN, where N is the number of
        /// addresses, to the addresses sorted ascending. With 6 addresses, the characters at
        /// indexes 11 to 16 go to the lowest through the highest address. A VIN shorter than 17
        /// characters, or more than 17 addresses, gives an out-of-range index and throws.
        /// </summary>
        private void ApplyVinAddresses(byte[] map, CustomCodeContext context)
        {
            this.Log($"Applying [{_content.VinAddresses.Count}] character(s) of VIN {context.VIN} to PST...");

            var vinIndex = 17 - _content.VinAddresses.Count;
            foreach (var addr in _content.VinAddresses.OrderBy(x => x).Take(_content.VinAddresses.Count) ?? new List<uint>())
            {
                var vinCharacterValue = (byte)context.VIN[vinIndex];

                this.Log($"Applying [{vinIndex}th] VIN character [{context.VIN[vinIndex]} => (0x{vinCharacterValue:X02})] to PST at [0x{addr:X08}]...");
                vinIndex++;

                if (context.EcuArchitecture == "PPC")
                {
                    // For PPC the character is stored as a plain byte at the address.
                    map.ApplyValues(new object[]
                    {
                        new object[]
                        {
                            addr,
                            addr,
                            new[] {vinCharacterValue}
                        },
                    });

                }
                else if (context.EcuArchitecture == "AURIX")
                {
                    // For Aurix the character sits inside an instruction. The first byte must be
                    // 0x8B, the high nibble of the second byte must be 0x9, and the low nibble of
                    // the third byte must be 0x6. Otherwise an exception ends the whole apply.
                    var pos0 = map[addr];
                    var pos1 = map[addr + 1];
                    var pos2 = map[addr + 2];

                    if (pos0 != 0x8B)
                    {
                        throw new Exception($"Failed to find 0x8B instruction at [0x{addr:X08}], found: [0x{pos0:X02}]");
                    }

                    if ((pos1 & 0xF0) >> 4 != 0x9)
                    {
                        throw new Exception($"Failed to find 0x9? (of 0x69 marker) at [0x{addr + 1:X08}], found: [0x{pos1:X02}]");
                    }

                    if ((pos2 & 0x0F) != 0x6)
                    {
                        throw new Exception($"Failed to find 0x?6 (of 0x69 marker) at [0x{addr + 2:X08}], found: [0x{pos2:X02}]");
                    }
                    
                    // The character's low nibble goes into the high nibble of the second byte, and
                    // its high nibble goes into the low nibble of the third; the other nibbles are
                    // kept. For 'W' (0x57) with bytes 0x92 and 0x36, the result is 0x72 and 0x35.
                    // Because the checked nibbles are overwritten, running the step again on the
                    // same map usually fails the checks.
                    var firstRegisterByte = (byte)((pos1 & 0x0F) + ((vinCharacterValue & 0x0F) << 4));
                    var secondRegisterByte = (byte)((pos2 & 0xF0) + ((vinCharacterValue & 0xF0) >> 4));
                    
                    map[addr + 1] = firstRegisterByte;
                    map[addr + 2] = secondRegisterByte;
                }
                else
                {
                    // The VIN index still advances here, but nothing is written.
                    this.Log("Failed to find correct EcuArchitecture [" + context.EcuArchitecture + "] for applying vin!");
                }
            }
        }

        /// <summary>
        /// The changeset bytes are loaded only when this step runs, then decoded as 5-byte records
        /// and written into the map.
        /// </summary>
        private async Task ApplyCustomCodeChangesetContentAsync(byte[] map)
        {
            this.Log("Applying custom code version {version} to PST...", Version);
            var content = await _content.ContentFunc();
            var applier = ChangesetApplier.CreateForCustomCodeChangeset(content);
            applier.ApplyTo(map);
            this.Log("Successfully applied custom code version {version} to PST!", Version);
        }
    }
}
