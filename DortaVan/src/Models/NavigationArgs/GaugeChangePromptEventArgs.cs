/*
 * Event data for a gauge change prompt: the index of the display slot that is being changed, and a
 * gauge log definition.
 */
using System;
using DortaVan.Flasher.Services.CarLogger.Gauges;

namespace DortaVan.Models.NavigationArgs
{
    public class GaugeChangePromptEventArgs : EventArgs
    {
        public int CurrentDisplayIndex { get; }
        public GaugeLogDefinition Definition { get; }

        public GaugeChangePromptEventArgs(int currentDisplayIndex, GaugeLogDefinition definition)
        {
            CurrentDisplayIndex = currentDisplayIndex;
            Definition = definition;
        }
    }
}
