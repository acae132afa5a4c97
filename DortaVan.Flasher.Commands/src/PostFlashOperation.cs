/*
 * Operations run after flashing; RestoreCoding is the only member, with value 0.
 */
namespace DortaVan.Flasher.Commands
{
    public enum PostFlashOperation
    {
        RestoreCoding
    }
}
