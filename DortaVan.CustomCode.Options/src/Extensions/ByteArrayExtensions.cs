/*
 * Writes a block of map values into the flash image at the address the resolver finds for an A2L
 * characteristic. For AURIX, the block is first passed through ChangeMapEndianness using the given
 * value bit size and sign. If the address is missing, the method either returns false or throws
 * CustomCodeException, depending on optionalExclusion.
 */
using DortaVan.CustomCode.Extensions;
using DortaVan.CustomCode.Models;
using NLog;
using System;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Options.Extensions
{
    public static class ByteArrayExtensions
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public static async Task<bool> ApplyMapDataAsync(this byte[] data,
            ReferenceFileVersion fileInfo,
            CustomCodeContext carInfo,
            string a2lCharacteristic,
            byte[] inputData,
            uint valueBitSize,
            bool signedData,
            ICustomCodeOptionAddressResolver addressResolver,
            bool optionalExclusion = false,
            string customOptionName = "")
        {
            Logger.Info("searching for address of {a2lCharacteristic}...", a2lCharacteristic);

            byte[] outputData;
            // Callers supply values in the byte order used by the other architectures. Only AURIX
            // gets them converted.
            if (carInfo.EcuArchitecture == "AURIX")
            {
                outputData = inputData.ChangeMapEndianness(valueBitSize, signedData);
            }
            else
            {
                outputData = inputData;
            }

            uint? address = await addressResolver.TryResolveAsync(fileInfo.A2L,
                carInfo.TargetCustomCodeVersion,
                a2lCharacteristic);
            // The resolved address is passed as both address arguments of ApplyValues. True means
            // the bytes were handed to ApplyValues.
            if (address != null)
            {
                Logger.Info("  applying {size} bytes of {map} to 0x{address}...", outputData.Length.ToString(), a2lCharacteristic, address.Value.ToString("X6"));
                data.ApplyValues(address.Value, address.Value, outputData);
                return true;
            }
            else
            {
                Logger.Info("address for {map} not found!", a2lCharacteristic);
                // A required map that cannot be found aborts the whole flash. The option name is
                // added to the message only when it is not blank.
                if (!optionalExclusion)
                {
                    var msg = "Flash aborted. Missing map address!";
                    if (!string.IsNullOrWhiteSpace(customOptionName))
                    {
                        msg = $"Flash aborted. Missing map address for option: {customOptionName}";
                    }
                    Logger.Error($"Error! {msg}");
                    throw new CustomCodeException("CannotApplyOptionsMissingMapAddress", msg);
                }
                return false;
            }
        }
    }
}
