/*
 * Message names shared by MessagingCenter senders and subscribers; a message arrives only when
 * both sides use the same constant and the same type arguments.
 */
namespace DortaVan.Helpers
{
    public static class MessagingCenterIdentifiers
    {
        public const string FlashingCarMessageArrived = "FlashingCarMessageArrived";
        public const string PendingPageCloseNavigation = "PendingPageCloseNavigationMessage";
        public const string PendingPageBackNavigation = "PendingPageBackNavigationMessage";
        public const string PendingPageUpdateText = "PendingPageUpdateNavigation";
    }
}
