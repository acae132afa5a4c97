/*
 * Names feedback subjects: regular feedback or one of four support requests.
 */
namespace DortaVan.Models
{
    public enum SystemFeedbackSubject
    {
        RegularFeedback,

        CarSupportRequest,

        OtsMapsSupportRequest,

        CustomCodeSupportRequest,

        StockMapSupportRequest,
    }
}
