/*
 * Code-behind for a content view whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoggerAlertsPreferencesView : Xamarin.Forms.ContentView
	{
		public LoggerAlertsPreferencesView ()
		{
			// Builds the child controls from that markup.
			InitializeComponent ();
		}
	}
}
