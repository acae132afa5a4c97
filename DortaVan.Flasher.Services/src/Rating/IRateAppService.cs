/*
 * Declares two asynchronous prompts, one for rating the app and one for reviewing it.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Rating
{
    public interface IRateAppService
    {
        Task ShowRateAppPrompt();
        Task ShowReviewAppPrompt();
    }
}
