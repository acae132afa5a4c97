/*
 * Passes one customizable custom option view model to the flashing car options item page.
 */
namespace DortaVan.ViewModels.FlashingCarOptions.Models
{
    public class FlashingCarOptionsItemPageNavigationArgs
    {
        public CustomizableCustomOptionViewModel ViewModel { get; }

        public FlashingCarOptionsItemPageNavigationArgs(CustomizableCustomOptionViewModel viewModel)
        {
            ViewModel = viewModel;
        }
    }
}
