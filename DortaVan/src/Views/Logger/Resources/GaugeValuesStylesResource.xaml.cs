/*
 * Code-behind for a resource dictionary whose entries are defined in build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace DortaVan.Views.Logger.Resources
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GaugeValuesStylesResource : ResourceDictionary
	{
		public GaugeValuesStylesResource()
		{
			// Loads the XAML entries into this dictionary; without this call it stays empty.
			InitializeComponent();
		}
	}
}
