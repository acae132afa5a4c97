/*
 * Builds the valet-restriction section of the car options page in code as a vertical stack of five
 * rows. Each row has a translated title, a converted current value, a translated info line and a
 * slider. All of them bind by path to one property of the page's binding context, so moving the
 * slider refreshes the value text through the converter.
 */
using Acr.UserDialogs;
using DortaVan.Ecu.Client;
using DortaVan.Helpers;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
	public partial class FlashingCarOptionsPage : BasePage
	{
		private View CreateValetOptionsTemplate()
		{
			var layout = new StackLayout { Orientation = StackOrientation.Vertical };
			layout.Children.Add(CreateValetOption("ValetMaxPedal", "ValetMaxPedalConverter", 20d));
			layout.Children.Add(CreateValetOption("ValetMaxEngineSpeed", "ValetMaxEngineSpeedConverter", 60d));
			layout.Children.Add(CreateValetOption("ValetMaxVehicleSpeed", "ValetMaxVehicleSpeedConverter", 29d));
			// Both torque levels share one converter and a maximum of 20.
			layout.Children.Add(CreateValetOption("ValetRegularTorqueLevel", "ValetTorqueLevelConverter", 20d));
			layout.Children.Add(CreateValetOption("ValetRestrictiveTorqueLevel", "ValetTorqueLevelConverter", 20d));
			return layout;
		}

		/// <summary>
		/// propertyName is both the binding path and the translation key stem, so "ValetMaxPedal"
		/// reads keys "CO_ValetMaxPedal" and "CO_ValetMaxPedal_Info".
		/// </summary>
		private View CreateValetOption(string propertyName, string converterKey, double maximum)
		{
			var header = new StackLayout { Orientation = StackOrientation.Horizontal };
			header.Children.Add(new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Text = Translate("CO_" + propertyName)
			});
			var valueLabel = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
			valueLabel.SetBinding(Label.TextProperty, new Binding(propertyName, converter: (IValueConverter)FindResource(converterKey)));
			header.Children.Add(valueLabel);

			var option = new StackLayout();
			option.Children.Add(header);
			option.Children.Add(new Label
			{
				FontSize = (OnIdiom<double>)FindResource("ExtraSmallFontSize"),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Text = Translate("CO_" + propertyName + "_Info")
			});
			// The range runs from 0 to maximum, and Slider keeps its bound value inside that
			// range.
			var slider = new Slider { Maximum = maximum, Minimum = 0d };
			slider.SetBinding(Slider.ValueProperty, new Binding(propertyName));
			option.Children.Add(slider);
			return option;
		}
	}
}
