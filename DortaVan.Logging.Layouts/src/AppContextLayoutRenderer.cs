/*
 * Renders the current RetailMode value of the injected app context as text for each log event,
 * under the name "app-context".
 */
using NLog;

namespace DortaVan.Logging.Layouts
{
    public class AppContextLayoutRenderer : ILayoutRenderer
    {
        private readonly Flasher.Services.AppContext.IAppContext _appContext;
        public string Name => "app-context";

        public AppContextLayoutRenderer(Flasher.Services.AppContext.IAppContext appContext)
        {
            _appContext = appContext;
        }
        public object Create(LogEventInfo info)
        {
            // The event is ignored, and RetailMode is read anew on every call, so the output
            // follows its current value.
            return $"{_appContext.RetailMode}";
        }
    }
}
