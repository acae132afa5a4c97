/*
 * Marks enum fields with navigation rules: a page to force back navigation to, whether user
 * authorization is required, or a retail mode in which the page is disabled. Each constructor sets
 * only its own properties, so the others stay null or false.
 */
using System;
using DortaVan.Flasher.Services.AppContext;

namespace DortaVan.Models
{
    [AttributeUsage(AttributeTargets.Field)]
    public class CustomNavigationAttribute : Attribute
    {
        public RetailModeEnum? DisabledForMode { get; }
        public PageType? ForceBackNavigationTo { get; }
        public bool UserAuthorizationRequired { get; }

        public CustomNavigationAttribute(PageType forceBackNavigationTo, bool userAuthorizationRequired = false)
        {
            ForceBackNavigationTo = forceBackNavigationTo;
            UserAuthorizationRequired = userAuthorizationRequired;
        }

        public CustomNavigationAttribute(bool userAuthorizationRequired)
        {
            UserAuthorizationRequired = userAuthorizationRequired;
        }

        public CustomNavigationAttribute(RetailModeEnum disabledForMode)
        {
            DisabledForMode = disabledForMode;
        }
    }
}
