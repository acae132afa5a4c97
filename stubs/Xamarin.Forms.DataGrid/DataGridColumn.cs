// Stands in for Xamarin.Forms.DataGrid's DataGridColumn and DataGridComponent.
namespace Xamarin.Forms.DataGrid
{
    public class DataGridColumn : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(DataGridColumn), string.Empty);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>The row item's property the cell shows; none shows the row item itself.</summary>
        public string PropertyName { get; set; }

        public GridLength Width { get; set; } = GridLength.Star;

        public DataTemplate CellTemplate { get; set; }
    }

    public static class DataGridComponent
    {
        /// <summary>The app's start-up call. The grid is made of Xamarin.Forms views, so there is nothing to register.</summary>
        public static void Init()
        {
        }
    }
}
