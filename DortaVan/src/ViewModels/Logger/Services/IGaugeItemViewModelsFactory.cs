/*
 * Creates gauge item view models asynchronously from one gauge definition or a read-only list of
 * them. Both overloads take a removal callback receiving a GaugeItemViewModel.
 */
using DortaVan.Flasher.Services.CarLogger.Gauges;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.ViewModels.Logger.Services
{
    public interface IGaugeItemViewModelsFactory
    {
        Task<GaugeItemViewModel> CreateAsync(GaugeLogDefinition gaugeDefinition, System.Action<GaugeItemViewModel> removed);

        Task<List<GaugeItemViewModel>> CreateAsync(IReadOnlyList<GaugeLogDefinition> gaugeDefinitions, System.Action<GaugeItemViewModel> removed);
    }
}
