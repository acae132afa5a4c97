// Stands in for Xamarin.Forms.DataGrid's DataGrid: a header of labels (one per column) above a Xamarin.Forms
// ListView whose cells lay the columns' cell templates side by side.
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms.DataGrid.Converters;

namespace Xamarin.Forms.DataGrid
{
    public class DataGrid : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DataGrid));
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(DataGrid), 40);
        public static readonly BindableProperty HeaderHeightProperty = BindableProperty.Create(nameof(HeaderHeight), typeof(int), typeof(DataGrid), 40);
        public static readonly BindableProperty HeaderBackgroundProperty = BindableProperty.Create(nameof(HeaderBackground), typeof(Color), typeof(DataGrid), Color.White,
            propertyChanged: (b, o, n) => ((DataGrid)b).BuildHeader());
        public static readonly BindableProperty HeaderLabelStyleProperty = BindableProperty.Create(nameof(HeaderLabelStyle), typeof(Style), typeof(DataGrid),
            propertyChanged: (b, o, n) => ((DataGrid)b).BuildHeader());
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(DataGrid), Color.Black,
            propertyChanged: (b, o, n) => ((DataGrid)b).BuildHeader());
        public static readonly BindableProperty HeaderBordersVisibleProperty = BindableProperty.Create(nameof(HeaderBordersVisible), typeof(bool), typeof(DataGrid), true,
            propertyChanged: (b, o, n) => ((DataGrid)b).BuildHeader());
        public static readonly BindableProperty SelectionEnabledProperty = BindableProperty.Create(nameof(SelectionEnabled), typeof(bool), typeof(DataGrid), true);
        public static readonly BindableProperty IsSortableProperty = BindableProperty.Create(nameof(IsSortable), typeof(bool), typeof(DataGrid), true);

        private readonly Grid _header = new Grid();
        private readonly ListView _rows = new ListView();

        public DataGrid()
        {
            RowSpacing = 0;
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            _header.SetBinding(HeightRequestProperty, new Binding(nameof(HeaderHeight), source: this));
            _rows.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ItemsSource), source: this));
            _rows.SetBinding(ListView.RowHeightProperty, new Binding(nameof(RowHeight), source: this));
            _rows.SetBinding(ListView.SelectionModeProperty, new Binding(nameof(SelectionEnabled), source: this, converter: new BoolToSelectionModeConverter()));
            Children.Add(_header, 0, 0);
            Children.Add(_rows, 0, 1);
            Columns.CollectionChanged += (s, e) =>
            {
                PassBindingContext();
                BuildHeader();
                _rows.ItemTemplate = new DataTemplate(() => new ViewCell { View = CreateRow() });
            };
        }

        public ObservableCollection<DataGridColumn> Columns { get; } = new ObservableCollection<DataGridColumn>();

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int RowHeight
        {
            get => (int)GetValue(RowHeightProperty);
            set => SetValue(RowHeightProperty, value);
        }

        public int HeaderHeight
        {
            get => (int)GetValue(HeaderHeightProperty);
            set => SetValue(HeaderHeightProperty, value);
        }

        public Color HeaderBackground
        {
            get => (Color)GetValue(HeaderBackgroundProperty);
            set => SetValue(HeaderBackgroundProperty, value);
        }

        public Style HeaderLabelStyle
        {
            get => (Style)GetValue(HeaderLabelStyleProperty);
            set => SetValue(HeaderLabelStyleProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public bool HeaderBordersVisible
        {
            get => (bool)GetValue(HeaderBordersVisibleProperty);
            set => SetValue(HeaderBordersVisibleProperty, value);
        }

        public bool SelectionEnabled
        {
            get => (bool)GetValue(SelectionEnabledProperty);
            set => SetValue(SelectionEnabledProperty, value);
        }

        /// <summary>Sorting by a tapped header is not offered here; the rows keep the source's order.</summary>
        public bool IsSortable
        {
            get => (bool)GetValue(IsSortableProperty);
            set => SetValue(IsSortableProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext();
        }

        private void PassBindingContext()
        {
            foreach (var column in Columns)
            {
                SetInheritedBindingContext(column, BindingContext);
            }
        }

        private void BuildHeader()
        {
            _header.Children.Clear();
            _header.ColumnDefinitions.Clear();
            // Header borders are the border colour showing between the header labels.
            _header.BackgroundColor = BorderColor;
            _header.ColumnSpacing = HeaderBordersVisible ? 1 : 0;
            for (var i = 0; i < Columns.Count; i++)
            {
                _header.ColumnDefinitions.Add(new ColumnDefinition { Width = Columns[i].Width });
                var label = new Label { Style = HeaderLabelStyle, BackgroundColor = HeaderBackground };
                label.SetBinding(Label.TextProperty, new Binding(nameof(DataGridColumn.Title), source: Columns[i]));
                _header.Children.Add(label, i, 0);
            }
        }

        private View CreateRow()
        {
            var row = new Grid { ColumnSpacing = 0 };
            for (var i = 0; i < Columns.Count; i++)
            {
                var column = Columns[i];
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = column.Width });
                var content = column.CellTemplate.CreateContent();
                var cell = (content as ViewCell)?.View ?? (View)content;
                cell.SetBinding(BindingContextProperty, new Binding(column.PropertyName ?? "."));
                row.Children.Add(cell, i, 0);
            }

            return row;
        }
    }
}
