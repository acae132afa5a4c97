using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.CustomCode.Options.DTC.Models;

namespace DortaVan.CustomCode.Options.DTC
{
    public interface IDtcCodesResolver
    {
        Task<List<DtcCode>> GetAllDtcCodesAsync(string a2l);
        Task<List<DtcCode>> GetGeneralDtcCodesAsync(string a2l);
        Task<List<DtcCode>> GetUserDtcCodesAsync(string a2l);
    }
}
