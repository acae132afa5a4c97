using System;
using System.ComponentModel;
using System.Linq;
using DortaVan.Helpers;
using DortaVan.Localization;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using InputKitRadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace DortaVan.Views
{
	public partial class StageVersionsPage : Views.BasePage
	{
		private sealed partial class StageVersionCellTemplate
		{
			internal object LoadDataTemplate()
			{
				var cell = new ViewCell();
				cell.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Cell.DefaultBackgroundColorProperty, (Color)Resource("PrimaryBackgroundColor"));
				cell.Height = GetCellHeight();

				var rootGrid = new Grid
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				// The star weights 0.03 / 0.15 / 8 / 0.15 / 0.03 put almost all of the height in
				// the content row. For example, a 133-unit cell gives the content row roughly 8 /
				// 8.36 of the height, about 127 units.
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.03, GridUnitType.Star) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.15, GridUnitType.Star) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Star) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.15, GridUnitType.Star) });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.03, GridUnitType.Star) });

				// Background highlight of the checked entry
				var selectionTrigger = new DataTrigger(typeof(Grid))
				{
					Binding = new Binding("IsChecked", BindingMode.OneWay),
					Value = "True"
				};
				selectionTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = (Color)Resource("ItemSelectedHoverColor") });
				var selectionStyle = new Style(typeof(Grid));
				selectionStyle.Triggers.Add(selectionTrigger);
				selectionStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
				var selectionGrid = new Grid { Resources = new ResourceDictionary { selectionStyle } };
				Grid.SetRow(selectionGrid, 1);
				// The highlight spans rows 1 to 3, so the thin outer rows and the separator row
				// stay unhighlighted.
				Grid.SetRowSpan(selectionGrid, 3);
				rootGrid.Children.Add(selectionGrid);

				var contentGrid = new Grid();
				Grid.SetRow(contentGrid, 2);
				// A 6.2 : 1 split gives the info area about 86% of the width and leaves about 14%
				// for the radio button.
				contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6.2, GridUnitType.Star) });
				contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var infoGrid = new Grid
				{
					Margin = new Thickness(5, 0, 0, 0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(infoGrid, 0);
				infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				infoGrid.RowDefinitions.Add(new RowDefinition { Height = GetExpandRowHeight() });
				// Tapping anywhere in the info area runs the item's ExpandCommand. That command
				// toggles the show more / show less labels and the radio button.
				var expandTap = new TapGestureRecognizer();
				expandTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ExpandCommand"));
				infoGrid.GestureRecognizers.Add(expandTap);

				// Stage type, version name and new-version badge
				var headerStack = new StackLayout { Orientation = StackOrientation.Horizontal };
				Grid.SetRow(headerStack, 0);

				var stageLabelTrigger = new DataTrigger(typeof(Label))
				{
					Binding = new Binding("IsChecked", BindingMode.OneWay),
					Value = "True"
				};
				stageLabelTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = (Color)Resource("PrimaryBackgroundColor") });
				var stageLabelStyle = new Style(typeof(Label)) { BasedOn = (Style)Resource("Xamarin.Forms.Label") };
				stageLabelStyle.Triggers.Add(stageLabelTrigger);
				// The stage badge is highlighted by default and switches to the page background
				// when its entry is checked, so it stays distinct from the row highlight.
				stageLabelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = (Color)Resource("ItemSelectedHoverColor") });
				var stageLabel = new Label
				{
					Resources = new ResourceDictionary { stageLabelStyle },
					Padding = new Thickness(5, 0, 5, 0),
					BackgroundColor = (Color)Resource("ItemSelectedHoverColor"),
					HorizontalTextAlignment = TextAlignment.Center
				};
				stageLabel.SetBinding(Label.TextProperty, new Binding("StageType", BindingMode.OneWay, (IValueConverter)Resource("StageTypeToTextConverter")));
				headerStack.Children.Add(stageLabel);

				var versionNameLabel = new Label
				{
					FontSize = (OnIdiom<double>)Resource("SmallFontSize"),
					LineBreakMode = LineBreakMode.TailTruncation
				};
				versionNameLabel.SetBinding(Label.TextProperty, new Binding("VersionName", BindingMode.OneWay, (IValueConverter)Resource("VersionNameToTextConverter")));
				headerStack.Children.Add(versionNameLabel);

				var newVersionLabel = new Label
				{
					Padding = new Thickness(5, 0, 5, 0),
					LineBreakMode = LineBreakMode.NoWrap,
					BackgroundColor = (Color)Resource("PrimaryColor"),
					Text = Translate("AvailableStageVersion_NewVersion")
				};
				newVersionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewVersion", BindingMode.OneWay));
				headerStack.Children.Add(newVersionLabel);
				infoGrid.Children.Add(headerStack);

				var releasedAtStack = new StackLayout { Orientation = StackOrientation.Horizontal };
				Grid.SetRow(releasedAtStack, 1);
				releasedAtStack.Children.Add(new Label { Text = Translate("AvailableStageVersion_ReleasedAt") });
				var releasedAtLabel = new Label { FontAttributes = FontAttributes.Bold };
				// The release date is shown as year-month-day, for example 2021-03-05.
				releasedAtLabel.SetBinding(Label.TextProperty, new Binding("NewestVersionNumberReleasedAt", BindingMode.OneWay, stringFormat: "{0:yyyy-MM-dd}"));
				releasedAtStack.Children.Add(releasedAtLabel);
				infoGrid.Children.Add(releasedAtStack);

				var versionNumberStack = new StackLayout { Orientation = StackOrientation.Horizontal };
				Grid.SetRow(versionNumberStack, 2);
				versionNumberStack.Children.Add(new Label { Text = Translate("AvailableStageVersion_VersionNumber") });
				var versionNumberLabel = new Label { FontAttributes = FontAttributes.Bold };
				versionNumberLabel.SetBinding(Label.TextProperty, new Binding("NewestVersionNumber", BindingMode.OneWay));
				versionNumberStack.Children.Add(versionNumberLabel);
				infoGrid.Children.Add(versionNumberStack);

				var showMoreLabel = new Label
				{
					FontSize = (OnIdiom<double>)Resource("SmallFontSize"),
					FontAttributes = FontAttributes.Italic,
					Text = Translate("AvailableStageVersion_ShowMore")
				};
				Grid.SetRow(showMoreLabel, 3);
				showMoreLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", converter: (IValueConverter)Resource("InvertedBoolConverter")));
				infoGrid.Children.Add(showMoreLabel);

				var showLessLabel = new Label
				{
					FontSize = (OnIdiom<double>)Resource("SmallFontSize"),
					FontAttributes = FontAttributes.Italic,
					Text = Translate("AvailableStageVersion_ShowLess")
				};
				Grid.SetRow(showLessLabel, 3);
				showLessLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded"));
				infoGrid.Children.Add(showLessLabel);
				contentGrid.Children.Add(infoGrid);

				var selectButton = new InputKitRadioButton();
				Grid.SetColumn(selectButton, 1);
				// The radio button is only visible while the entry is collapsed. This is the same
				// condition as the "show more" label.
				selectButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", converter: (IValueConverter)Resource("InvertedBoolConverter")));
				// The two-way binding writes radio selections back to IsChecked, which also drives
				// both highlight triggers.
				selectButton.SetBinding(InputKitRadioButton.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
				contentGrid.Children.Add(selectButton);
				rootGrid.Children.Add(contentGrid);

				var separatorGrid = new Grid
				{
					BackgroundColor = (Color)Resource("ListItemSeparatorColor"),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					MinimumHeightRequest = 5,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetRow(separatorGrid, 4);
				rootGrid.Children.Add(separatorGrid);

				cell.View = rootGrid;
				return cell;
			}

			/// <summary>The page's own resources (its converters), searched before the app's.</summary>
			internal ResourceDictionary PageResources { get; set; }

			private object Resource(string key)
			{
				return PageResources != null && PageResources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
			}

			private static string Translate(string key)
			{
				// The extension is called directly with a null service provider to get a
				// translated string in code.
				return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
			}

			/// <summary>
			/// Only iOS gets a fixed row height: 133 on phones and 153 on tablets. Every other
			/// platform or idiom gets 0.
			/// </summary>
			private static double GetCellHeight()
			{
				if (Device.RuntimePlatform != Device.iOS)
				{
					return 0d;
				}

				if (Device.Idiom == TargetIdiom.Phone)
				{
					return 133d;
				}

				return Device.Idiom == TargetIdiom.Tablet ? 153d : 0d;
			}

			/// <summary>
			/// The expand row is star-sized on iOS and auto-sized on Android, for phones and
			/// tablets only. Every other combination falls back to the default GridLength.
			/// </summary>
			private static GridLength GetExpandRowHeight()
			{
				if (Device.Idiom != TargetIdiom.Phone && Device.Idiom != TargetIdiom.Tablet)
				{
					return default(GridLength);
				}

				if (Device.RuntimePlatform == Device.iOS)
				{
					return GridLength.Star;
				}

				return Device.RuntimePlatform == Device.Android ? GridLength.Auto : default(GridLength);
			}
		}
	}
}
