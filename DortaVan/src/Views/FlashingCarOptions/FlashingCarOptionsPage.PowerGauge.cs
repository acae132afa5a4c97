/*
 * Builds the power gauge section of the options page in code: a vertical stack with a kW option
 * and an hp option. Each option has a translated caption, a value label and a slider. The label
 * and the slider bind to the same property path on the inherited binding context, so moving the
 * slider changes the value, which the label then shows through its converter.
 */
namespace DortaVan.Views.FlashingCarOptions
{
	using Xamarin.Forms;
	using Xamarin.Forms.StyleSheets;
	using Xamarin.Forms.Xaml;
	using Xamarin.Forms.PlatformConfiguration;
	using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application;
	using Xamarin.Essentials;
	using Rg.Plugins.Popup.Services;
	using DortaVan.Files;
	using DortaVan.Flasher.Client.Backend;
	using DortaVan.Flasher.Client.Common;
	using DortaVan.Flasher.Client.Shop;
	using DortaVan.Flasher.Commands;
	using DortaVan.Ecu.Client;
	using DortaVan.Ecu.Logger;
	using DortaVan.Ecu.Engine;
	using DortaVan.Ecu.Common;
	using DortaVan.CustomCode;
	using DortaVan.CustomCode.Options;
	using DortaVan.CustomCode.Options.DTC;
	using DortaVan.Logging;
	using DortaVan.Localization;
	using DortaVan.Helpers;
	using Acr.UserDialogs;
	using Autofac;
	using FFImageLoading.Forms;
	using Microsoft.AppCenter.Analytics;
	using NLog;
	using Newtonsoft.Json;
	using Plugin.InputKit.Shared.Controls;
	using Plugin.Multilingual;
	using DortaVan.Views;
	
	public partial class FlashingCarOptionsPage : BasePage
	{		
		private View CreatePowerGaugeOptionsView()
		{
			var powerGaugeOptions = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};

			// kW slider runs from 1 to 10, and the hp slider below from 1 to 12.
			powerGaugeOptions.Children.Add(CreatePowerGaugeMaxOption(
				"FlashingCarOptionsPage_PowerGauge_kW",
				"PowerGauge_kW_ToTextConverter",
				"PowerGaugeMax_kW",
				10d));

			powerGaugeOptions.Children.Add(CreatePowerGaugeMaxOption(
				"FlashingCarOptionsPage_PowerGauge_hp",
				"PowerGauge_hp_ToTextConverter",
				"PowerGaugeMax_hp",
				12d));

			return powerGaugeOptions;
		}

		private View CreatePowerGaugeMaxOption(string captionKey, string converterKey, string bindingPath, double maximum)
		{
			var option = new StackLayout
			{
				Spacing = 10d,
				Margin = new Thickness(0d, 0d, 0d, 20d)
			};

			var header = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};

			var caption = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Text = (string)((IMarkupExtension)new TranslateExtension { Text = captionKey }).ProvideValue(null)
			};
			header.Children.Add(caption);

			var value = new Label
			{
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			// No source is given, so the path resolves against the page's inherited
			// BindingContext.
			value.SetBinding(Label.TextProperty, new Binding(bindingPath, converter: FindConverter(converterKey)));
			header.Children.Add(value);

			option.Children.Add(header);

			var slider = new Slider();
			// Maximum must be set before Minimum, because the default Maximum is 1 and a Minimum
			// of 1 must stay below it, so the opposite order would throw.
			slider.Maximum = maximum;
			slider.Minimum = 1d;
			// Slider.Value binds two-way by default, so dragging writes back to the same property
			// the label reads.
			slider.SetBinding(Slider.ValueProperty, new Binding(bindingPath));
			option.Children.Add(slider);

			return option;
		}

		private IValueConverter FindConverter(string key)
		{
			// Page resources win, and application resources are the fallback. A key missing from
			// both makes the application indexer throw, and a non-converter resource fails the
			// cast.
			if (Resources != null && Resources.TryGetValue(key, out var converter))
			{
				return (IValueConverter)converter;
			}

			return (IValueConverter)Application.Current.Resources[key];
		}
	}
}
