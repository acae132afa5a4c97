/*
 * Builds the page body in code, binding the grouped list and submit button.
 */
using Xamarin.Forms;
using DortaVan.Converters;
using DortaVan.Helpers;

namespace DortaVan.Views
{
	public partial class StageVersionsPage : BasePage
	{
		/// <summary>
		/// Row 2 gets no child and stays empty as a spacer.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			resources.Add("StageTypeToTextConverter", new StageTypeToTextConverter());
			resources.Add("VersionNameToTextConverter", new VersionNameToTextConverter());

			var labelStyle = new Style(typeof(Label))
			{
				BasedOn = (Style)Application.Current.Resources["Xamarin.Forms.Label"]
			};
			labelStyle.Setters.Add(new Setter
			{
				Property = Label.VerticalTextAlignmentProperty,
				Value = TextAlignment.Center
			});
			labelStyle.Setters.Add(new Setter
			{
				Property = Label.FontSizeProperty,
				Value = Application.Current.Resources["SecondaryFontSize"]
			});
			resources.Add(labelStyle);

			SetValue(HasBarBackButtonProperty, true);
			SetValue(HasMyCarsButtonProperty, true);

			var root = new Grid
			{
				Style = (Style)Application.Current.Resources["MainGridPageStyle"]
			};
			root.Resources = resources;
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(9.5, GridUnitType.Star) });
			root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });
			root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			var titleLabel = new Label
			{
				Style = (Style)Application.Current.Resources["LabelPageTitleStyle"],
				FontSize = (OnIdiom<double>)Application.Current.Resources["PrimaryFontSize"],
				HorizontalOptions = LayoutOptions.Center,
				Text = new TranslateExtension { Text = "AvailableStageVersion_Title" }.ProvideValue(null)
			};
			Grid.SetRow(titleLabel, 0);
			root.Children.Add(titleLabel);

			var versionsList = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				Margin = new Thickness(0, 10, 0, 0),
				BackgroundColor = Color.Transparent,
				HasUnevenRows = true,
				IsGroupingEnabled = true,
				SeparatorVisibility = SeparatorVisibility.None
			};
			Grid.SetRow(versionsList, 1);
			versionsList.SetBinding(ListView.ItemsSourceProperty, "VersionNameViewModels");
			versionsList.GroupHeaderTemplate = new DataTemplate(new StageVersionCellTemplate { PageResources = resources }.LoadDataTemplate);
			versionsList.ItemTemplate = new DataTemplate(LoadVersionTemplate);
			root.Children.Add(versionsList);

			var submitButton = new Button
			{
				BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
				Text = new TranslateExtension { Text = "AvailableStageVersion_Button" }.ProvideValue(null)
			};
			Grid.SetRow(submitButton, 3);
			submitButton.SetBinding(Button.CommandProperty, "SubmitCommand");
			submitButton.SetBinding(IsEnabledProperty, "CanFlash");
			root.Children.Add(submitButton);

			SetValue(BodyProperty, root);
		}
	}
}
