using System.Collections.Generic;
using Xamarin.Forms;

namespace DortaVan.Views.Controls
{
    /// <summary>
    /// A stack of one view per item of ItemsSource, made from ItemTemplate (a ViewCell's view or a view).
    /// </summary>
    public class RepeaterView<T> : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<T>),
            typeof(RepeaterView<T>), propertyChanged: (b, o, n) => ((RepeaterView<T>)b).Populate());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate),
            typeof(RepeaterView<T>), propertyChanged: (b, o, n) => ((RepeaterView<T>)b).Populate());

        public IEnumerable<T> ItemsSource
        {
            get => (IEnumerable<T>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        private void Populate()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var content = ItemTemplate.CreateContent();
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
