/*
 * Shows the attached view only while the bound collection of gauge items holds at least one entry.
 * Whenever ItemsSource is replaced, the handler is moved from the old collection to the new one,
 * and visibility is evaluated at once. After that, every change to the collection re-evaluates it.
 * The instance handler forwards each change to a static method, which reads the count and sets
 * IsVisible.
 */
using DortaVan.Behaviors;
using DortaVan.ViewModels.Logger;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace DortaVan.Views.Logger.Behaviors
{
    public class GaugesDashboardListVisibleSwitchBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(System.Collections.ObjectModel.ObservableCollection<GaugeItemViewModel>),
            typeof(GaugesDashboardListVisibleSwitchBehavior),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnDisplayedItemsSourcePropertyChanged);

        public System.Collections.ObjectModel.ObservableCollection<GaugeItemViewModel> ItemsSource
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<GaugeItemViewModel>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnDisplayedItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = bindable as GaugesDashboardListVisibleSwitchBehavior;
            if (behavior == null)
            {
                return;
            }
            // Detaching from the old collection first keeps a replaced collection from still
            // toggling this view.
            if (oldValue is System.Collections.Specialized.INotifyCollectionChanged observableOld)
            {
                observableOld.CollectionChanged -= behavior.OnItemsCollectionChanged;
            }
            if (newValue is System.Collections.Specialized.INotifyCollectionChanged observableNew)
            {
                observableNew.CollectionChanged += behavior.OnItemsCollectionChanged;
                // Evaluates immediately so the view reflects a collection that was already filled
                // or empty when assigned; a null or non-observable new value skips this step.
                OnCollectionChanged(behavior, null);
            }
        }

        private void OnItemsCollectionChanged(object o, NotifyCollectionChangedEventArgs e)
        {
            OnCollectionChanged(this, e);
        }

        private static void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var behavior = sender as GaugesDashboardListVisibleSwitchBehavior;

            // Before attachment there is no view to change, so changes are ignored until a later
            // collection event arrives.
            if (behavior?.AssociatedObject == null)
            {
                return;
            }

            // The lifted comparison makes a null ItemsSource hide the view, because null > 0 is
            // false; a count of 0 hides it and a count of 3 shows it.
            behavior.AssociatedObject.IsVisible = behavior.ItemsSource?.Count > 0;  
        }
    }
}
