/*
 * Builds, in code, a list cell for one stage version, with its data bound from the item in the
 * cell's BindingContext. The left column stacks a bold version number, a "newest" badge shown only
 * when IsNewestVersion is true, the release notes and a separator strip. The right column holds a
 * radio button whose checked state is kept in sync with the item's IsChecked. Colours come through
 * FindResource.
 */
using BrameVex;
using DortaVan.Helpers;
using DortaVan.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using InputRadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace DortaVan.Views
{
	public partial class AvailableStageVersionsPage : BasePage
	{
		public AvailableStageVersionsPage ()
		{
			InitializeComponent ();
 
		}

		private ViewCell LoadVersionTemplate ()
		{
			var cell = new ViewCell ();

			var grid = new Grid
			{
				Margin = new Thickness (15, 10, 0, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// Star widths of 6 and 1 give the content six sevenths of the row and the radio button
			// one seventh.
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (6, GridUnitType.Star) });
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

			var content = new StackLayout { Orientation = StackOrientation.Vertical };
			Grid.SetColumn (content, 0);

			var header = new StackLayout { Orientation = StackOrientation.Horizontal };

			var versionLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.NoWrap,
				TextColor = (Color)FindResource ("PrimaryImportantTextColor")
			};
			versionLabel.SetBinding (Label.TextProperty, new Binding ("VersionNumber", BindingMode.OneWay));
			header.Children.Add (versionLabel);

			var newestLabel = new Label
			{
				Padding = new Thickness (5, 0, 5, 0),
				LineBreakMode = LineBreakMode.NoWrap,
				BackgroundColor = (Color)FindResource ("PrimaryColor")
			};
			newestLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsNewestVersion", BindingMode.OneWay));
			// The translation is looked up once, when the cell is built, so the badge text does
			// not follow later changes.
			newestLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AvailableStageVersion_NewestVersion" }).ProvideValue (null);
			header.Children.Add (newestLabel);

			content.Children.Add (header);

			var releaseNotesLabel = new Label ();
			releaseNotesLabel.SetBinding (Label.TextProperty, new Binding ("ReleaseNotes", BindingMode.OneWay));
			content.Children.Add (releaseNotesLabel);

			var separator = new Grid
			{
				BackgroundColor = (Color)FindResource ("ListItemSeparatorColor"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				MinimumHeightRequest = 10
			};
			content.Children.Add (separator);

			grid.Children.Add (content);

			var radioButton = new InputRadioButton ();
			Grid.SetColumn (radioButton, 1);
			// TwoWay lets a tap on the radio button write back to the item's IsChecked, as well as
			// show it.
			radioButton.SetBinding (InputRadioButton.IsCheckedProperty, new Binding ("IsChecked", BindingMode.TwoWay));
			grid.Children.Add (radioButton);

			cell.View = grid;
			return cell;
		}

		private object FindResource (string key)
		{
			// The page's own resources are searched first, so a key defined there hides an
			// application-wide entry with the same key.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
 
	}
}
