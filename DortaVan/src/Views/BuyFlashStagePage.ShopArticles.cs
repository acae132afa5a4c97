/*
 * Builds the purchase screen for a flash stage: a list holding the selected and aftersales
 * articles, an info panel for the motor ECU, an optional panel for the transmission ECU, and a
 * dealer button. Each list row shows a check image, the article's bound name and a tappable
 * product-page link. The link and name bind to the article behind the row.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.Helpers;
using DortaVan.Views.Controls;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using DortaVan.Flasher.Client.Shop.Dto;
using SimpleEcuInformation = DortaVan.Ecu.Client.SimpleEcuInformation;

namespace DortaVan.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class BuyFlashStagePage : BasePage
	{
		public BuyFlashStagePage (ShopArticleDto selectedShopArticle, ShopArticleDto aftersalesShopArticle, SimpleEcuInformation motorEcu, SimpleEcuInformation transmissionEcu, string customerCountry)
		{
			InitializeComponent ();


			// List order is display order, so the selected article is shown first and the
			// aftersales article second.
			var listResults = new List<ShopArticleDto> {selectedShopArticle, aftersalesShopArticle};

			// The factory runs once per row, and each row's binding context is its ShopArticleDto,
			// so "Name" and "OpenLinkCommand" resolve on that article.
			BuyFlashStagePageList.ItemTemplate = new DataTemplate (() =>
			{
				var checkImage = new CachedImage ();
				checkImage.SetValue (CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter ().ConvertFromInvariantString ("oksmall.png"));

				var label = new Label();
				label.SetBinding (Label.TextProperty, new Binding ("Name", BindingMode.TwoWay));

				var openProductPageLabel = new Label();
				openProductPageLabel.TextColor = Color.Blue;
				openProductPageLabel.TextDecorations = (TextDecorations) new TextDecorationConverter ().ConvertFromInvariantString ("Underline");
				openProductPageLabel.Text = TranslateExtension.Get ("BuyFlashStagePage_OpenProductPage");
				openProductPageLabel.VerticalOptions = LayoutOptions.Center;

				var tapGestureRecognizer = new TapGestureRecognizer();
				// A tap runs the row article's OpenLinkCommand.
				tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("OpenLinkCommand"));
				
				openProductPageLabel.GestureRecognizers.Add (tapGestureRecognizer);
				
				var stackLayOut = new StackLayout { Orientation = StackOrientation.Horizontal };
				stackLayOut.Children.Add (checkImage);
				stackLayOut.Children.Add (label);
				stackLayOut.Children.Add (openProductPageLabel);

				var viewCell = new ViewCell
				{
					View = stackLayOut
				};
				return viewCell;
			});

			BuyFlashStagePageList.ItemsSource = listResults;
			MotorEcuInfoControl.BindingContext = motorEcu;

			// With no transmission ECU the panel is hidden instead of bound.
			if (transmissionEcu == null) {
				TransmissionEcuInfoControl.IsVisible = false;
			} else {
				TransmissionEcuInfoControl.BindingContext = transmissionEcu;
			}

			// Each click creates a new popup from CurrentTextButton.Details and the
			// customerCountry captured from the constructor.
			BuyFlashStagePageBuyAndFlashFromDelerButton.Clicked += async delegate
			{
				var popup = new BuyArticleAtDealerPage (CurrentTextButton.Details, customerCountry);
				await Navigation.PushPopupAsync (popup);
			};
		}
	}
}
