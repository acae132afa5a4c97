/*
 * Mirrors a bound collection of gauge view models into a displayed list of at most six items
 * ordered by DisplayOrder, and tracks whether any item is expanded. Assigning ItemsSource moves
 * the PropertyChanged handler from the old collection's items to the new ones, then recomputes the
 * displayed list and ExpandedChildMode. A DisplayOrder change re-sorts the list; an item entering
 * expanded mode trades places with the first displayed item and collapses the rest. Dispose
 * detaches the handlers, empties the displayed list and stops later recomputation.
 */
using DortaVan.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls.Gauges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaugesDashboard : ContentView, IDisposable
    {
        /// <summary>
        /// Items past the sixth by DisplayOrder stay in ItemsSource but are not shown.
        /// </summary>
        private const int MAX_COUNT = 6;

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                propertyName: "ItemsSource",
                returnType: typeof(ObservableCollection<GaugeItemViewModel>),
                declaringType: typeof(GaugesDashboard),
                defaultValue: default(ObservableCollection<GaugeItemViewModel>),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnItemsSourcePropertyChanged);

        public static readonly BindableProperty DisplayedItemsSourceProperty =
            BindableProperty.Create(
                propertyName: "DisplayedItemsSource",
                returnType: typeof(ObservableCollection<GaugeItemViewModel>),
                declaringType: typeof(GaugesDashboard),
                defaultValue: default(ObservableCollection<GaugeItemViewModel>),
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ExpandedChildModeProperty =
            BindableProperty.Create(
                propertyName: "ExpandedChildMode",
                returnType: typeof(bool),
                declaringType: typeof(GaugesDashboard),
                defaultValue: true,
                defaultBindingMode: BindingMode.OneWay);

        private bool _disposed;

        /// <summary>
        /// Set during an expand swap, because Update and the ExpandedMode resets raise
        /// PropertyChanged on the same items; the handler ignores those events so the swap does not
        /// re-enter itself.
        /// </summary>
        private bool _changingExpandedMode;

        public ObservableCollection<GaugeItemViewModel> ItemsSource
        {
            get => (ObservableCollection<GaugeItemViewModel>) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ObservableCollection<GaugeItemViewModel> DisplayedItemsSource
        {
            get => (ObservableCollection<GaugeItemViewModel>) GetValue(DisplayedItemsSourceProperty);
            set => SetValue(DisplayedItemsSourceProperty, value);
        }

        public bool ExpandedChildMode
        {
            get => (bool) GetValue(ExpandedChildModeProperty);
            set => SetValue(ExpandedChildModeProperty, value);
        }

        public GaugesDashboard()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            _disposed = true;

            ItemsSource?.ForEach(s => s.PropertyChanged -= OnGaugeItemViewModelPropertyChanged);

            DisplayedItemsSource = new ObservableCollection<GaugeItemViewModel>();
        }

        private void SetDisplayedItemsSource()
        {
            if (_disposed)
                return;

            // OrderBy is stable, so equal DisplayOrder values keep collection order; for example
            // orders 3, 1, 2 give a displayed list of 1, 2, 3.
            var next = ItemsSource.OrderBy(s => s.DisplayOrder).Take(MAX_COUNT);

            // The same items already shown in the same order leave the existing collection in
            // place, so bindings are not refreshed for nothing.
            if (DisplayedItemsSource != null && next.SequenceEqual(DisplayedItemsSource))
                return;

            // A new collection is assigned instead of editing the old one, so the bindable
            // property raises its change notification.
            DisplayedItemsSource = new ObservableCollection<GaugeItemViewModel>(next);
        }

        private void OnGaugeItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_changingExpandedMode)
                return;

            if (e.PropertyName == nameof(GaugeItemViewModel.DisplayOrder))
            {
                SetDisplayedItemsSource();
            }
            else if (e.PropertyName == nameof(GaugeItemViewModel.ExpandedMode))
            {
                var nextVm = sender as GaugeItemViewModel;

                _changingExpandedMode = true;

                if (nextVm.ExpandedMode)
                {
                    if (DisplayedItemsSource?.Count > 0)
                    {
                        // The first displayed item is swapped with the newly expanded one; for
                        // example, if it has order 1 and the expanded item has order 4, they
                        // become 4 and 1, and the re-sort then puts the expanded item first.
                        var last = DisplayedItemsSource[0];
                        var lastDisplayOrder = last.DisplayOrder;
                        var nextDisplayOrder = nextVm.DisplayOrder;

                        last.Update(nextDisplayOrder, true);
                        nextVm.Update(lastDisplayOrder, true);

                        // Only one item may stay expanded, so every other item is collapsed.
                        ItemsSource.Where(s => s != nextVm).ForEach(s => s.ExpandedMode = false);

                        SetDisplayedItemsSource();
                    }
                }

                // Runs for collapse as well as expand, so the flag drops to false once no item is
                // expanded.
                SetExpandedChildMode();

                _changingExpandedMode = false;
            }
        }

        private void SetExpandedChildMode()
        {
            // An empty collection yields false.
            ExpandedChildMode = ItemsSource.Any(s => s.ExpandedMode);
        }

        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dashboard = bindable as GaugesDashboard;

            if (oldValue is ObservableCollection<GaugeItemViewModel> oldCollection)
            {
                oldCollection?.ForEach(s => s.PropertyChanged -= dashboard.OnGaugeItemViewModelPropertyChanged);
            }

            // A null new value fails this pattern, leaving DisplayedItemsSource and
            // ExpandedChildMode unchanged.
            if (newValue is ObservableCollection<GaugeItemViewModel> next)
            {
                next?.ForEach(s => s.PropertyChanged += dashboard.OnGaugeItemViewModelPropertyChanged);

                dashboard.SetDisplayedItemsSource();
                dashboard.SetExpandedChildMode();
            }
        }
    }
}
