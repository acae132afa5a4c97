/*
 * Passes to the gauge options page the prompt that started the change and the available gauge
 * definitions, held in a SortedList keyed by int.
 */
using DortaVan.Flasher.Services.CarLogger.Gauges;
using System.Collections.Generic;

namespace DortaVan.Models.NavigationArgs
{
    public class ChooseGaugeItemOptionsNavigationArgs
    {
        public GaugeChangePromptEventArgs Source { get; }
        public SortedList<int, GaugeLogDefinition> Available { get; }

        public ChooseGaugeItemOptionsNavigationArgs(GaugeChangePromptEventArgs source, SortedList<int, GaugeLogDefinition> available)
        {
            Source = source;
            Available = available;
        }
    }
}
