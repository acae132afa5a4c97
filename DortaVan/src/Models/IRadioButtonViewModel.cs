/*
 * Gives a view model a read-only checked state, as radio buttons use.
 */
namespace DortaVan.Models
{
    public interface IRadioButtonViewModel
    {
        bool IsChecked { get; }
    }
}
