/*
 * Immutable set of four development options, each independently on or off. It offers a check for
 * whether any option is on and a readable listing of those that are.
 */
using System.Collections.Generic;

namespace DortaVan.CustomCode.Models
{
    public class CustomCodeDevelopmentSwitches
    {
        public bool WithPstChanges { get; }

        public bool WithLabasOffsets { get; }

        public bool WithVin { get; }

        public bool WithCustomCodeInitialValues { get; }

        /// <summary>
        /// False only when all four switches are off.
        /// </summary>
        public bool AnyOptionSelected => WithPstChanges || WithLabasOffsets || WithVin || WithCustomCodeInitialValues;

        public CustomCodeDevelopmentSwitches(bool withPstChanges, bool withLabasOffsets, bool withVin, bool withCustomCodeInitialValues)
        {
            WithPstChanges = withPstChanges;
            WithVin = withVin;
            WithLabasOffsets = withLabasOffsets;
            WithCustomCodeInitialValues = withCustomCodeInitialValues;
        }

        /// <summary>
        /// Lists the enabled switch names in fixed order, joined by " | ". For example, PST changes
        /// plus VIN gives "WithPstChanges | WithVin", and no switches gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var values = new List<string>();

            if (WithPstChanges)
            {
                values.Add(nameof(WithPstChanges));
            }

            if (WithLabasOffsets)
            {
                values.Add(nameof(WithLabasOffsets));
            }

            if (WithVin)
            {
                values.Add(nameof(WithVin));
            }

            if (WithCustomCodeInitialValues)
            {
                values.Add(nameof(WithCustomCodeInitialValues));
            }

            return string.Join(" | ", values);
        }
    }
}
