/*
 * Builds, in code, the Xamarin.Forms ViewCell that shows one stage version in the page's list,
 * with bindings to IsChecked, StageType, VersionName, IsNewVersion, NewestVersionNumberReleasedAt,
 * NewestVersionNumber, IsExpanded and ExpandCommand on the cell's binding context.
 * LoadDataTemplate creates a fresh visual tree on each call: an outer five-row grid holds a
 * selection background, a two-column content grid and a separator. Colors, font sizes and
 * converters come from FindResource, which searches the parentValues collection before the
 * application resources. Label text comes from Translate.
 */
using DortaVan.Helpers;
using Xamarin.Forms;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DortaVan.Views {
    public partial class AvailableStageVersionsPage : BasePage {
        private sealed partial class StageVersionCellTemplate {
            internal object LoadDataTemplate() {
                var cell = new ViewCell();
                // Sets the iOS-specific default cell background so the cell matches the page
                // background. The cast fails at run time if the resource is not a Color.
                cell.SetValue(iOSSpecific.Cell.DefaultBackgroundColorProperty, (Color)FindResource("PrimaryBackgroundColor"));
                // Only iOS heights are given: 133 on phones, 153 on tablets.
                cell.Height = new OnIdiom<double> {
                    Phone = new OnPlatform<double> { iOS = 133d },
                    Tablet = new OnPlatform<double> { iOS = 153d }
                };

                var root = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The five star rows sum to 8.36. The middle row gets about 95.7% of the height,
                // each 0.15 row about 1.8%, and each 0.03 row about 0.36%.
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.03, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.15, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.15, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.03, GridUnitType.Star) });

                // This grid spans rows 1 to 3, so the selection highlight leaves the thin outer
                // row 0 and the separator row 4 uncovered.
                var selectionBackground = new Grid();
                var selectionStyle = new Style(typeof(Grid));
                var selectedTrigger = new DataTrigger(typeof(Grid)) {
                    Binding = new Binding("IsChecked", BindingMode.OneWay),
                    Value = "True"
                };
                // When IsChecked is true the trigger applies the hover color. Otherwise the
                // style's base setter keeps the background transparent.
                selectedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("ItemSelectedHoverColor") });
                selectionStyle.Triggers.Add(selectedTrigger);
                selectionStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
                // The style has no key, so it is added as an implicit Grid style in this element's
                // own resources.
                selectionBackground.Resources = new ResourceDictionary { selectionStyle };
                Grid.SetRow(selectionBackground, 1);
                Grid.SetRowSpan(selectionBackground, 3);
                root.Children.Add(selectionBackground);

                var content = new Grid();
                // The content sits in the tall middle row. Its first column takes 6.2 of 7.2 star
                // units, about 86%, which leaves about 14% for the radio button.
                Grid.SetRow(content, 2);
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6.2, GridUnitType.Star) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var details = new Grid {
                    Margin = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(details, 0);
                details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // On Android the fourth row sizes to the show-more or show-less label. On other
                // platforms it shares the height equally with the first three rows.
                details.RowDefinitions.Add(new RowDefinition { Height = Device.RuntimePlatform == Device.Android ? GridLength.Auto : GridLength.Star });
                // A tap anywhere on the details area runs the bound ExpandCommand, which sits
                // beside the radio button's own tap handling.
                var expandTap = new TapGestureRecognizer();
                expandTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ExpandCommand"));
                details.GestureRecognizers.Add(expandTap);

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(header, 0);

                var stageTypeStyle = new Style(typeof(Label)) {
                    BasedOn = (Style)FindResource("Xamarin.Forms.Label")
                };
                var stageTypeTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("IsChecked", BindingMode.OneWay),
                    Value = "True"
                };
                stageTypeTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("PrimaryBackgroundColor") });
                stageTypeStyle.Triggers.Add(stageTypeTrigger);
                stageTypeStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("ItemSelectedHoverColor") });

                var stageTypeLabel = new Label {
                    Padding = new Thickness(5, 0, 5, 0),
                    BackgroundColor = (Color)FindResource("ItemSelectedHoverColor"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // StageTypeToTextConverter turns the bound StageType value into the label text.
                stageTypeLabel.SetBinding(Label.TextProperty, new Binding("StageType", BindingMode.OneWay, (IValueConverter)FindResource("StageTypeToTextConverter")));
                stageTypeLabel.Resources = new ResourceDictionary { stageTypeStyle };
                header.Children.Add(stageTypeLabel);

                // Tail truncation shortens a long version name so the header row stays one line.
                var versionNameLabel = new Label {
                    FontSize = (double)FindResource("SmallFontSize"),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                versionNameLabel.SetBinding(Label.TextProperty, new Binding("VersionName", BindingMode.OneWay, (IValueConverter)FindResource("VersionNameToTextConverter")));
                header.Children.Add(versionNameLabel);

                var newVersionLabel = new Label {
                    Padding = new Thickness(5, 0, 5, 0),
                    LineBreakMode = LineBreakMode.NoWrap,
                    BackgroundColor = (Color)FindResource("PrimaryColor")
                };
                // The "new version" tag is shown only while IsNewVersion is true. Its text is
                // translated once, when the cell is built.
                newVersionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewVersion", BindingMode.OneWay));
                newVersionLabel.Text = Translate("AvailableStageVersion_NewVersion");
                header.Children.Add(newVersionLabel);
                details.Children.Add(header);

                var releasedAtRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(releasedAtRow, 1);
                releasedAtRow.Children.Add(new Label { Text = Translate("AvailableStageVersion_ReleasedAt") });
                var releasedAtLabel = new Label { FontAttributes = FontAttributes.Bold };
                // The release date is formatted as a four-digit year, a two-digit month and a
                // two-digit day, joined by hyphens.
                releasedAtLabel.SetBinding(Label.TextProperty, new Binding("NewestVersionNumberReleasedAt", BindingMode.OneWay, stringFormat: "{0:yyyy-MM-dd}"));
                releasedAtRow.Children.Add(releasedAtLabel);
                details.Children.Add(releasedAtRow);

                var versionNumberRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(versionNumberRow, 2);
                versionNumberRow.Children.Add(new Label { Text = Translate("AvailableStageVersion_VersionNumber") });
                var versionNumberLabel = new Label { FontAttributes = FontAttributes.Bold };
                versionNumberLabel.SetBinding(Label.TextProperty, new Binding("NewestVersionNumber", BindingMode.OneWay));
                versionNumberRow.Children.Add(versionNumberLabel);
                details.Children.Add(versionNumberRow);

                var showMoreLabel = new Label {
                    FontSize = (double)FindResource("SmallFontSize"),
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetRow(showMoreLabel, 3);
                // The show-more and show-less labels share row 3. Because one binding is inverted
                // by InvertedBoolConverter, only one of them is visible for a given IsExpanded
                // value.
                showMoreLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
                showMoreLabel.Text = Translate("AvailableStageVersion_ShowMore");
                details.Children.Add(showMoreLabel);

                var showLessLabel = new Label {
                    FontSize = (double)FindResource("SmallFontSize"),
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetRow(showLessLabel, 3);
                showLessLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded"));
                showLessLabel.Text = Translate("AvailableStageVersion_ShowLess");
                details.Children.Add(showLessLabel);
                content.Children.Add(details);

                // The radio button's type is named in full here.
                var selectButton = new Plugin.InputKit.Shared.Controls.RadioButton();
                Grid.SetColumn(selectButton, 1);
                // The radio button is hidden while the item is expanded.
                selectButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
                // The binding is two-way, so checking the button writes IsChecked back to the
                // item. That value also drives the selection background trigger.
                selectButton.SetBinding(Plugin.InputKit.Shared.Controls.RadioButton.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
                content.Children.Add(selectButton);
                root.Children.Add(content);

                var separator = new Grid {
                    BackgroundColor = (Color)FindResource("ListItemSeparatorColor"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    MinimumHeightRequest = 5d,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The separator fills the last 0.03 star row. MinimumHeightRequest of 5 asks for
                // at least five units when the proportional share is smaller.
                Grid.SetRow(separator, 4);
                root.Children.Add(separator);

                cell.View = root;
                return cell;
            }

            /// <summary>
            /// Searches parentValues in order and returns the first match. Each entry may be a
            /// ResourceDictionary or a VisualElement, whose Resources are searched. Null entries
            /// and entries of any other type are skipped because the as casts yield null. When
            /// parentValues is null or holds no match, the key is read from
            /// Application.Current.Resources through its indexer, which throws KeyNotFoundException
            /// if the key is absent there.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        var resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources;
                        if (resources != null && resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Uses TranslateExtension outside XAML by setting its Text to the key and calling
            /// ProvideValue with a null service provider. The result is cast to string.
            /// </summary>
            private static string Translate(string key) {
                return (string)((Xamarin.Forms.Xaml.IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }
        }
    }
}
