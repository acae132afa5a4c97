/*
 * Carries the inputs for one custom code operation: ECU architecture, processor type, VIN, stage,
 * target version, and two unlock flags. The unlock flags can still be set after construction; the
 * rest are fixed.
 */
using System;

namespace DortaVan.CustomCode.Models
{
    public class CustomCodeContext
    {
        public string EcuArchitecture { get; }

        public string TargetCustomCodeVersion { get; }

        public string ProcessorType { get; }

        public string VIN { get; }

        public bool FemtoUnlock { get; set; }

        public bool ThirdPartyUnlock { get; set; }

        public StageType Stage { get; }

        /// <summary>
        /// Architecture, processor type, and VIN must be non-empty; an empty string also raises
        /// ArgumentNullException. The target version and stage are stored unchecked, so the target
        /// version may be null.
        /// </summary>
        public CustomCodeContext(string ecuArchitecture, string processorType, string vin, StageType stage, string targetCustomCodeVersion)
        {
            if (string.IsNullOrEmpty(ecuArchitecture))
            {
                throw new ArgumentNullException(nameof(ecuArchitecture));
            }

            EcuArchitecture = ecuArchitecture;

            if (string.IsNullOrEmpty(processorType))
            {
                throw new ArgumentNullException(nameof(processorType));
            }

            ProcessorType = processorType;

            if (string.IsNullOrEmpty(vin))
            {
                throw new ArgumentNullException(nameof(vin));
            }

            VIN = vin;
            TargetCustomCodeVersion = targetCustomCodeVersion;
            Stage = stage;
        }
    }
}
