/*
 * Names four action kinds: dealers, custom tuners, exit and support.
 */
namespace DortaVan.Models
{
    public enum ActionType
    {
        Dealers,
        CustomTuners,
        Exit,
        Support
    }
}
