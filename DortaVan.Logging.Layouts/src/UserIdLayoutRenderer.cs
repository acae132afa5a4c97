using NLog;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.User;
using Microsoft.AppCenter;

namespace DortaVan.Logging.Layouts
{
    public class UserIdLayoutRenderer : ILayoutRenderer
    {
        private readonly IAppContext _appContext;
        public string Name => "app-user-id";

        public UserIdLayoutRenderer(IAppContext appContext)
        {
            _appContext = appContext;
        }
        public object Create(LogEventInfo info)
        {
            User currentUser = _appContext.CurrentUser;

            //I don't like this here, rendering shouldn't do internal assignments, but it is what it is.
            if (currentUser != null)
            {
                // Runs on every rendered log line, so App Center's user id follows whoever is
                // currently signed in.
                AppCenter.SetUserId(currentUser.Context.Credentials.Email);
            }
            // With no signed-in user this logs "None"; Context and Credentials are assumed
            // non-null.
            return currentUser?.Context.Credentials.Email ?? "None";
        }
    }
}
