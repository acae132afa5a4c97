/*
 * Sets up gauges for a VIN and its modules, keeps their current values, and raises
 * GaugeValueChanged carrying a GaugeValue. The gauge definitions and module names depend on
 * whether the car has two ECUs.
 */
using static DiagProtocolInterface.DiagProtocolBase;
using System;
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.Gauges
{
    public interface IGaugesService
    {
        event EventHandler<GaugeValue> GaugeValueChanged;

        void InitializeGaugeServices(List<ModuleIds> moduleIds, string vin);
        IReadOnlyList<GaugeValue> GetCurrentGaugeValues();
        IReadOnlyList<GaugeDefinition> GetGaugeDefinitions(string vin, bool dualEcus);
        void UpdateGaugeValue(GaugeTypes type, ModuleIds moduleId, decimal val, bool updateTextVal);
        string GetGaugeModuleName(string label, ModuleIds moduleId, bool dualEcus);
    }
}
