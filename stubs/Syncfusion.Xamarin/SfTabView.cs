// Stands in for Syncfusion.XForms.TabView's SfTabView and SfTabItem: a row of Xamarin.Forms buttons, one per
// tab, above or below the selected tab's content.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum TabDisplayMode
    {
        Text
    }

    public enum TabHeaderPosition
    {
        Top,
        Bottom
    }

    public class SfTabItem : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem));
        public static readonly BindableProperty TitleFontColorProperty = BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(SfTabItem), Color.Default,
            propertyChanged: (b, o, n) => (((SfTabItem)b).Parent as SfTabView)?.ShowSelected());
        public static readonly BindableProperty SelectionColorProperty = BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(SfTabItem), Color.Default,
            propertyChanged: (b, o, n) => (((SfTabItem)b).Parent as SfTabView)?.ShowSelected());

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public Color TitleFontColor
        {
            get => (Color)GetValue(TitleFontColorProperty);
            set => SetValue(TitleFontColorProperty, value);
        }

        public Color SelectionColor
        {
            get => (Color)GetValue(SelectionColorProperty);
            set => SetValue(SelectionColorProperty, value);
        }

        public View Content { get; set; }
    }

    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfTabView)b).ShowSelected());
        public static readonly BindableProperty TabHeaderPositionProperty = BindableProperty.Create(nameof(TabHeaderPosition), typeof(TabHeaderPosition), typeof(SfTabView), TabHeaderPosition.Top,
            propertyChanged: (b, o, n) => ((SfTabView)b).Arrange());

        private readonly StackLayout _root = new StackLayout { Spacing = 0 };
        private readonly StackLayout _headers = new StackLayout { Orientation = StackOrientation.Horizontal };
        private readonly ContentView _body = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };

        public SfTabView()
        {
            Items.CollectionChanged += (s, e) => BuildHeaders();
            Arrange();
            Content = _root;
        }

        public ObservableCollection<SfTabItem> Items { get; } = new ObservableCollection<SfTabItem>();

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public TabHeaderPosition TabHeaderPosition
        {
            get => (TabHeaderPosition)GetValue(TabHeaderPositionProperty);
            set => SetValue(TabHeaderPositionProperty, value);
        }

        public TabDisplayMode DisplayMode { get; set; }

        public bool EnableSwiping { get; set; }

        internal void ShowSelected()
        {
            var selected = SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null;
            _body.Content = selected?.Content;
            for (var i = 0; i < _headers.Children.Count && i < Items.Count; i++)
            {
                ((Button)_headers.Children[i]).TextColor = Items[i] == selected ? Items[i].SelectionColor : Items[i].TitleFontColor;
            }
        }

        private void BuildHeaders()
        {
            _headers.Children.Clear();
            for (var i = 0; i < Items.Count; i++)
            {
                var index = i;
                var item = Items[i];
                item.Parent = this;
                var header = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, Command = new Command(() => SelectedIndex = index) };
                header.SetBinding(Button.TextProperty, new Binding(nameof(SfTabItem.Title), source: item));
                _headers.Children.Add(header);
            }

            ShowSelected();
        }

        private void Arrange()
        {
            _root.Children.Clear();
            _root.Children.Add(TabHeaderPosition == TabHeaderPosition.Top ? _headers : _body);
            _root.Children.Add(TabHeaderPosition == TabHeaderPosition.Top ? _body : _headers);
        }
    }
}
