// Stands in for Syncfusion.ListView.XForms' SfListView: a Xamarin.Forms ListView of the item template's cells,
// showing the items its DataSource filter keeps.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;
using SfDataSource = Syncfusion.DataSource.DataSource;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfListView),
            propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView),
            propertyChanged: (b, o, n) => ((SfListView)b)._list.ItemTemplate = AsCells(n as DataTemplate));
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40d,
            propertyChanged: (b, o, n) => ((SfListView)b)._list.RowHeight = (int)System.Math.Round((double)n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), defaultBindingMode: BindingMode.TwoWay);

        private readonly Xamarin.Forms.ListView _list = new Xamarin.Forms.ListView { RowHeight = 40, SelectionMode = ListViewSelectionMode.Single };
        private SelectionMode _selectionMode = SelectionMode.Single;

        public SfListView()
        {
            _list.SetBinding(Xamarin.Forms.ListView.SelectedItemProperty, new Binding(nameof(SelectedItem), BindingMode.TwoWay, source: this));
            Content = _list;
        }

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

        /// <summary>Multiple selects like Single here: the Xamarin.Forms list holds one selected item.</summary>
        public SelectionMode SelectionMode
        {
            get => _selectionMode;
            set
            {
                _selectionMode = value;
                _list.SelectionMode = value == SelectionMode.None ? ListViewSelectionMode.None : ListViewSelectionMode.Single;
            }
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public Color SelectionBackgroundColor { get; set; }

        public bool AllowSwiping { get; set; }

        /// <summary>Null until items are bound.</summary>
        public SfDataSource DataSource { get; private set; }

        /// <summary>An item template may give a view (a cell of its own here): the Xamarin.Forms list takes cells.</summary>
        private static DataTemplate AsCells(DataTemplate template) => template == null || template is DataTemplateSelector ? template
            : new DataTemplate(() => template.CreateContent() is var content && content is View view ? new ViewCell { View = view } : content);

        /// <summary>Shows the items again, through the current filter.</summary>
        public void RefreshView() => _list.ItemsSource = DataSource?.DisplayItems;

        private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnSourceCollectionChanged;
            }

            if (newSource is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnSourceCollectionChanged;
            }

            if (newSource != null && DataSource == null)
            {
                DataSource = new SfDataSource(RefreshView);
            }

            if (DataSource != null)
            {
                DataSource.Source = newSource;
            }

            RefreshView();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unfiltered, the list shows the source itself and follows it; a filtered copy is made again.
            if (DataSource?.Filter != null)
            {
                RefreshView();
            }
        }
    }
}
