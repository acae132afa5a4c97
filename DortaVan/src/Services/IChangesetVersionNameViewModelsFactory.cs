/*
 * Builds changeset version name view models asynchronously for a stage type, custom code version
 * and car, taking a checked-changed callback that receives an IRadioButtonViewModel.
 */
using DortaVan.Flasher.Services.Models;
using DortaVan.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Services
{
    public interface IChangesetVersionNameViewModelsFactory
    {
        Task<IEnumerable<ChangesetVersionNameViewModel>> CreateAsync(StageType stageType, string customCodeVersion, Car car, System.Action<IRadioButtonViewModel> checkedChanged);
    }
}
