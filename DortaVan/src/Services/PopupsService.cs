/*
 * Builds a new popup instance on every request. Only UserMessage and UserInfoBlock are mapped, and
 * any other PopupType throws NotImplementedException, whose message does not name the id.
 */
using System;

using DortaVan.Models;
using DortaVan.Views;

namespace DortaVan.Services
{
    public class PopupsService : IPopupsService
    {
        public BasePopup GetPopup(PopupType id)
        {
            return CreatePopup(id);
        }

        private BasePopup CreatePopup(PopupType popupId)
        {

            switch (popupId)
            {
                case PopupType.UserMessage:
                    return new UserMessagePopup();
                case PopupType.UserInfoBlock:
                    return new UserInfoBlockPopup();
                default:
                    throw new NotImplementedException($"There is no popup associated with the popup id");
            }
        }
    }
}
