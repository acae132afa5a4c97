/*
 * Contract for applying a list of application files received as backend DTOs.
 */
using DortaVan.Flasher.Client.Backend.Client.Contract;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.AppFiles {
    public interface IAppFilesUpdater {
        Task UpdateAsync(List<AppFileDto> appFiles);
    }
}
