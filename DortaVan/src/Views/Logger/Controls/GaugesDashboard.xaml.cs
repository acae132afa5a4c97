/*
 * Keeps a layout's gauge containers in step with a bindable observable collection of gauge view
 * models, showing one container for each visible item. Replacing the collection, or appearing with
 * an empty layout, runs a full reconciliation that matches items by their ModuleId and
 * DefinitionCode pair and may then regrid them through a positioner, raising ItemsAutoAdjusted.
 * Between reconciliations, collection add/remove notifications and each item's Visible changes add
 * or remove single containers. Each container carries a TouchEffect whose events are forwarded to
 * one shared touch manager. Dispose detaches these handlers and sets a flag that makes later
 * reconciliation, collection and touch callbacks return early.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DortaVan.Behaviors;
using DortaVan.ViewModels.Logger;
using DortaVan.Views.Logger.Services;
using NLog;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaugesDashboard : ContentView, IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Setting this rewires collection and item subscriptions through
        /// OnItemsSourcePropertyChanged.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                nameof(ItemsSource), typeof(ObservableCollection<GaugeItemViewModel>), typeof(GaugesDashboard), null, BindingMode.OneWay, null,
                OnItemsSourcePropertyChanged);
        /// <summary>
        /// Defaults to true and is recomputed from the layout's child count after every single add
        /// or remove.
        /// </summary>
        public static readonly BindableProperty IsEmptySourceProperty = BindableProperty.Create(
            nameof(IsEmptySource), typeof(bool), typeof(GaugesDashboard), true);
        
        /// <summary>
        /// Shared by every container's touch handler and disposed together with the control.
        /// </summary>
        private readonly GaugesDashboardTouchManager _touchManager;
        private bool _disposed;
        
        public ObservableCollection<GaugeItemViewModel> ItemsSource
        {
            get => (ObservableCollection<GaugeItemViewModel>) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public bool IsEmptySource
        {
            get => (bool) GetValue(IsEmptySourceProperty);
            set => SetValue(IsEmptySourceProperty, value);
        }

        /// <summary>
        /// Carries the visible items that have a Shape after a grid auto-adjustment.
        /// </summary>
        public event EventHandler<IReadOnlyList<GaugeItemViewModel>> ItemsAutoAdjusted;
        
        public GaugesDashboard()
        {
            InitializeComponent();
            _touchManager = new GaugesDashboardTouchManager();
        }

        /// <summary>
        /// Touch handlers must be unhooked before Effects.Clear, because afterwards the TouchEffect
        /// instances can no longer be found on the children.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            
            if (ItemsSource != null)
            {
                ItemsSource.ForEach(s => s.PropertyChanged -= OnGaugeItemViewModelPropertyChanged);
                ItemsSource.CollectionChanged -= OnGaugeItemCollectionChanged;
            }
            
            _touchManager.Dispose();
            
            if (layout?.Children != null)
            {
                layout.Children.ForEach(x => x.Behaviors.Clear());
                layout.Children.ForEach(x => x.Effects.OfType<TouchEffect>().ForEach(c => c.TouchAction -= OnGaugeTouchEffectAction));
                layout.Children.ForEach(x => x.Effects.Clear());
                layout.Children.Clear();
            }
        }

        /// <summary>
        /// Full reconciliation, keyed on the ModuleId and DefinitionCode pair rather than on the
        /// instance. Example: containers for A and B with visible items B and C gives: remove A,
        /// add C, then rebind B's container if the source now holds a different B instance. Skipped
        /// until the positioner's platform size is known.
        /// </summary>
        private void SetDisplayedItemsSource()
        {
            if (_disposed)
            {
                return;
            }

            if (!IsLayoutPositionerInitialized())
            {
                return;
            }
            
            // Snapshot taken before any change, with transparent-shaped items first; OrderBy is
            // stable, so the rest keep their layout order.
            var existing = layout.Children.OfType<GaugeViewContainer>().ToDictionary(x => x, x => x.BindingContext as GaugeItemViewModel)
                .OrderBy(x => x.Value?.Shape?.Color == Color.Transparent.ToHex() ? -1 : 1);
            
            // Hidden items are excluded, so a null or all-hidden source removes every container.
            var @new = ItemsSource?.Where(x => x.Visible)
                .OrderBy(x => x.Shape?.Color == Color.Transparent.ToHex() ? -1 : 1).ToList() ?? Enumerable.Empty<GaugeItemViewModel>();
            
            foreach (var item in existing.Where(e => !@new.Any(x => x.ModuleId == e.Value.ModuleId && x.DefinitionCode == e.Value.DefinitionCode)).ToList())
            {
                RemoveItem(item.Key);
            }
            
            // Containers are appended in the sorted order, so transparent-shaped gauges are added
            // before the others.
            foreach (var item in @new.Where(x => !existing.Any(e => x.ModuleId == e.Value.ModuleId && x.DefinitionCode == e.Value.DefinitionCode)).ToList())
            {
                AddItem(item);
            }
            
            // Looks up each pre-change container's pair in the whole source, hidden items
            // included, and assigns the found instance, or null when none, whenever it differs
            // from the current binding context.
            foreach (var item in existing.ToDictionary(x => (x.Key, x.Value), x => ItemsSource?.FirstOrDefault(s => s.ModuleId == x.Value.ModuleId && s.DefinitionCode == x.Value.DefinitionCode)).Where(x => x.Key.Item2 != x.Value).ToList())
            {
                item.Key.Item1.BindingContext = item.Value;
            }
            
            // Regridding runs only after a full reconciliation, not after single adds or removes.
            AutoAdjustIfRequired();
        }

        /// <summary>
        /// Only Visible changes matter. A container is added when no child is bound to this exact
        /// instance and removed when one is; here matching is by reference, not by the key pair.
        /// </summary>
        private void OnGaugeItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = sender as GaugeItemViewModel;
            
            if (e.PropertyName == nameof(GaugeItemViewModel.Visible))
            {
                if (vm.Visible && !layout.Children.Any(x => x.BindingContext == vm))
                {
                    if (!IsLayoutPositionerInitialized())
                    {
                        return;
                    }

                    AddItem(vm);
                }
                else if (!vm.Visible && layout.Children.FirstOrDefault(x => x.BindingContext == vm) is GaugeViewContainer container)
                {
                    if (!IsLayoutPositionerInitialized())
                    {
                        return;
                    }

                    RemoveItem(container);
                }
            }
        }
        
        /// <summary>
        /// Unhooks the old collection and its items before hooking the new ones. A null new value
        /// leaves the current containers on screen because no reconciliation runs.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dashboard = bindable as GaugesDashboard;
            
            if (oldValue is ObservableCollection<GaugeItemViewModel> oldList)
            {
                oldList.CollectionChanged -= dashboard.OnGaugeItemCollectionChanged;
                oldList.ForEach(s => s.PropertyChanged -= dashboard.OnGaugeItemViewModelPropertyChanged);
            }
            
            if (newValue is ObservableCollection<GaugeItemViewModel> newList)
            {
                newList.CollectionChanged += dashboard.OnGaugeItemCollectionChanged;
                newList.ForEach(s => s.PropertyChanged += dashboard.OnGaugeItemViewModelPropertyChanged);
                dashboard.SetDisplayedItemsSource();
            }

        }

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset change nothing here.
        /// </summary>
        private void OnGaugeItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_disposed)
            {
                return;
            }
            
            var existing = layout.Children.OfType<GaugeViewContainer>().ToDictionary(x => x, x => x.BindingContext as GaugeItemViewModel);

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                e.NewItems.OfType<GaugeItemViewModel>().ForEach(s =>
                {
                    // Removing before adding keeps a single subscription even if the same instance
                    // is added twice.
                    s.PropertyChanged -= OnGaugeItemViewModelPropertyChanged;
                    s.PropertyChanged += OnGaugeItemViewModelPropertyChanged;
                });
                // Single adds skip the positioner check and the auto-adjust that full
                // reconciliation performs.
                foreach (var item in e.NewItems.OfType<GaugeItemViewModel>().Where(x => x.Visible))
                {
                    AddItem(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                e.OldItems.OfType<GaugeItemViewModel>().ForEach(s => s.PropertyChanged -= OnGaugeItemViewModelPropertyChanged);
                // Containers whose binding context is not a gauge view model are removed along
                // with those matching a removed item's pair.
                foreach (var item in existing.Where(x => x.Value == null || e.OldItems.OfType<GaugeItemViewModel>().Any(o => o.ModuleId == x.Value.ModuleId && o.DefinitionCode == x.Value.DefinitionCode)).ToList())
                {
                    RemoveItem(item.Key);
                }
            }
        }

        /// <summary>
        /// Exceptions from the touch manager are logged and swallowed so they do not propagate out
        /// of the effect's event.
        /// </summary>
        private void OnGaugeTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            if (_disposed)
            {
                return;
            }
            
            try
            {
                var container = sender as GaugeViewContainer;
                _touchManager.ContainerTouched(container, args);
            }
            catch (Exception e)
            {
                Logger.Error(e, "OnGaugeTouchEffectAction error");
            }
        }

        /// <summary>
        /// Each container gets its own TouchEffect whose handler Dispose later detaches.
        /// </summary>
        private void AddItem(GaugeItemViewModel toBeAddedItem)
        {
            var container = new GaugeViewContainer
            {
                BindingContext = toBeAddedItem
            };
            var effect = new TouchEffect();
            effect.TouchAction += OnGaugeTouchEffectAction;
            container.Effects.Add(effect);
            layout.Children.Add(container);
            UpdateIsEmptySource();
        }

        private void RemoveItem(GaugeViewContainer container)
        {
            layout.Children.Remove(container);
            UpdateIsEmptySource();
        }

        /// <summary>
        /// Recomputes the platform size from the parent, then reconciles only when the layout is
        /// empty, so reappearing with containers already shown does not rebuild them.
        /// </summary>
        public void OnAppearing()
        {
            GridAutoLayoutPositionerPlatformSettings.CalculateSize(Parent as View);

            if (layout.Children.Count == 0)
            {
                SetDisplayedItemsSource();
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Any change of IsVisible, including hiding, goes through OnAppearing.
            if (propertyName == nameof(IsVisible))
            {
                OnAppearing();
            }
        }

        private void UpdateIsEmptySource()
        {
            IsEmptySource = layout.Children.Count == 0;
        }

        /// <summary>
        /// Tries to compute the size once if it is missing; a false result makes callers skip the
        /// change.
        /// </summary>
        private bool IsLayoutPositionerInitialized()
        {
            if (!GridAutoLayoutPositionerPlatformSettings.Initialized)
            {
                GridAutoLayoutPositionerPlatformSettings.CalculateSize(Parent as View);
            }
            
            return GridAutoLayoutPositionerPlatformSettings.Initialized;
        }

        private void AutoAdjustIfRequired()
        {
            var positioner = new GaugeViewLayoutPositioner();
            // Containers whose binding context is not a gauge view model contribute null entries
            // to this list.
            var existing = layout.Children.OfType<GaugeViewContainer>().Select(x => x.BindingContext as GaugeItemViewModel).ToList();
            if (!positioner.ShouldAutoAdjust(existing))
            {
                return;
            }
            
            positioner.AutoAdjustByGrid(existing);

            var adjusted = existing.Where(x => x.Visible && x.Shape != null).ToList();
            ItemsAutoAdjusted?.Invoke(this, adjusted);
        }
    }
}
