/*
 * Wraps a list view with a search bar. Each text change installs FilterItems as the list's
 * data-source filter and re-runs it, so the list keeps only items that match the typed text.
 * ItemsSource, ItemTemplate and ItemSize are bindable properties that the host page can set or
 * bind.
 */
using DortaVan.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchableSfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SearchableSfListView));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SearchableSfListView));
        /// <summary>
        /// Defaults to 40 when nothing sets it.
        /// </summary>
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SearchableSfListView), 40d);

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        public SearchableSfListView()
        {
            InitializeComponent();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sfListView.DataSource != null)
            {
                // FilterItems reads searchBar.Text each time it runs, so RefreshFilter is the call
                // that applies the new text.
                sfListView.DataSource.Filter = FilterItems;
                sfListView.DataSource.RefreshFilter();
            }
             // This runs even when DataSource is null, so the view still redraws.
             sfListView.RefreshView();
        }

        private bool FilterItems(object obj)
        {
            // Null or empty text, or a null searchBar, matches everything, so clearing the box
            // brings back the full list.
            if (string.IsNullOrEmpty(searchBar?.Text))
            {
                return true;
            }

            // Items that do not implement IFilterableViewModel always pass, and only filterable
            // ones are tested with Match.
            return !(obj is IFilterableViewModel filterableViewModel) ||
                   filterableViewModel.Match(searchBar.Text);
        }
    }
}
