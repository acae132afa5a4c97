using DortaVan.CustomCode.Options.DTC.Models;
using DortaVan.Flasher.Services.AppContext;

namespace DortaVan.ViewModels.FlashingCarOptions
{
    /// <summary>
    /// A fault code the user may mark for removal: the code with its description.
    /// </summary>
    public class DtcItemViewModel : OptionalItemViewModel
    {
        public DtcItemViewModel(DtcCode dtcCode, IAppContext appContext)
            : base(string.IsNullOrEmpty(dtcCode.Description) ? dtcCode.Code : $"{dtcCode.Code} {dtcCode.Description}")
        {
            Code = dtcCode.Code;
        }

        public string Code { get; }
    }
}
