/*
 * Navigation root that reports its top page as a BasePage and hands itself to the resolved
 * navigation service when constructed.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomNavigationPage : NavigationPage, INavigationRoot
	{
		public NavigationPage CurrentPageContainer => this;

		/// <summary>
		/// Yields null when the top page is not a BasePage.
		/// </summary>
		public BasePage CurrentPage => base.CurrentPage as BasePage;


		public CustomNavigationPage(BasePage page) : base(page)
		{
			InitializeComponent ();

			DependencyResolver.Resolve<INavigationService>().Init(this);
		}
	}
}
