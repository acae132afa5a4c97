/*
 * Names the two popup kinds that NavigateToPopupAsync can open.
 */
namespace DortaVan.Models
{
    public enum PopupType
    {
        UserMessage,

        UserInfoBlock
    }
}
