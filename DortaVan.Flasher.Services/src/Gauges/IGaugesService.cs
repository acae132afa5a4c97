/*
 * Defines the gauge service that callers set up with a module list and VIN, feed readings through
 * UpdateGaugeValue, and watch through GaugeValueChanged or by reading the current values and
 * definitions.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.Gauges
{
    public interface IGaugesService
    {
        /// <summary>
        /// Must be called before the value, definition and module name members, which rely on the
        /// stored module list.
        /// </summary>
        void InitializeGaugeServices(List<DiagProtocolInterface.DiagProtocolBase.ModuleIds> moduleIds, string vin);

        IReadOnlyList<GaugeValue> GetCurrentGaugeValues();

        IReadOnlyList<GaugeDefinition> GetGaugeDefinitions(string vin, bool dualEcus);

        string GetGaugeModuleName(string label, DiagProtocolInterface.DiagProtocolBase.ModuleIds moduleId, bool dualEcus = false);

        event System.EventHandler<GaugeValue> GaugeValueChanged;

        void UpdateGaugeValue(GaugeTypes type, DiagProtocolInterface.DiagProtocolBase.ModuleIds moduleId, decimal val, bool updateTextVal);
    }
}
