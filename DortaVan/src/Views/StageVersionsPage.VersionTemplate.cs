/*
 * Builds the row cell for a stage-version list in code. Each row shows a bold version number, a
 * tagged "newest" label, release notes and a separator on the left, and a radio button on the
 * right. All data comes from bindings on the cell's binding context. Colors are looked up through
 * FindResource, which checks the page's resources before the application's.
 */
using DortaVan.Helpers;
using Xamarin.Forms;
using InputKitRadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace DortaVan.Views
{
	public partial class StageVersionsPage : global::DortaVan.Views.BasePage
	{
		private ViewCell LoadVersionTemplate()
		{
			var grid = new Grid
			{
				Margin = new Thickness(15d, 10d, 0d, 0d),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// The 6:1 star split gives the details column six sevenths of the width. For example,
			// 350 units split into 300 for details and 50 for the radio button.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6d, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

			var details = new StackLayout { Orientation = StackOrientation.Vertical };
			Grid.SetColumn(details, 0);

			var header = new StackLayout { Orientation = StackOrientation.Horizontal };

			var versionLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.NoWrap
			};
			versionLabel.SetBinding(Label.TextProperty, "VersionNumber", BindingMode.OneWay);
			versionLabel.TextColor = (Color)FindResource("PrimaryImportantTextColor");
			header.Children.Add(versionLabel);

			var newestLabel = new Label
			{
				Padding = new Thickness(5d, 0d, 5d, 0d),
				LineBreakMode = LineBreakMode.NoWrap
			};
			newestLabel.BackgroundColor = (Color)FindResource("PrimaryColor");
			// The tag's text is fixed, and only its visibility follows the bound IsNewestVersion
			// flag.
			newestLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNewestVersion", BindingMode.OneWay);
			// The translated string is read once, when the template is built, by calling
			// ProvideValue directly.
			newestLabel.Text = new TranslateExtension { Text = "AvailableStageVersion_NewestVersion" }.ProvideValue(null);
			header.Children.Add(newestLabel);

			details.Children.Add(header);

			var releaseNotesLabel = new Label();
			releaseNotesLabel.SetBinding(Label.TextProperty, "ReleaseNotes", BindingMode.OneWay);
			details.Children.Add(releaseNotesLabel);

			var separator = new Grid();
			separator.BackgroundColor = (Color)FindResource("ListItemSeparatorColor");
			separator.HorizontalOptions = LayoutOptions.FillAndExpand;
			// The separator is an empty grid, so it is sized only by this height request.
			separator.MinimumHeightRequest = 10d;
			details.Children.Add(separator);

			grid.Children.Add(details);

			var selection = new InputKitRadioButton();
			Grid.SetColumn(selection, 1);
			// A two-way binding writes a tap on the radio button back to the item's IsChecked
			// property.
			selection.SetBinding(InputKitRadioButton.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
			grid.Children.Add(selection);

			return new ViewCell { View = grid };
		}

		private object FindResource(string key)
		{
			// A key defined on the page takes precedence over one with the same name at
			// application level. A key missing from both is handled by the application
			// dictionary's indexer.
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}

			return Application.Current.Resources[key];
		}
	}
}
