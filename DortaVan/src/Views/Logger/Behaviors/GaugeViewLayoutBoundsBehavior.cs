/*
 * Keeps a gauge container's layout bounds in step with its layout by asking a
 * GaugeViewLayoutPositioner to adjust the container. The adjustment is rerun at three points: when
 * the behavior is attached, when the bound Shape changes, and when the container reports a
 * non-null Parent. The positioner receives only the container, so a Shape change acts purely as a
 * trigger to recalculate.
 */
using DortaVan.Behaviors;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
using DortaVan.Views.Logger.Controls;
using DortaVan.Views.Logger.Services;
using System.ComponentModel;
using Xamarin.Forms;

namespace DortaVan.Views.Logger.Behaviors
{
    public class GaugeViewLayoutBoundsBehavior : BehaviorBase<GaugeViewContainer>
    {
        /// <summary>
        /// One positioner per behavior instance, created in the constructor and reused for every
        /// recalculation.
        /// </summary>
        private readonly GaugeViewLayoutPositioner _positioner;

        public static readonly BindableProperty ShapeProperty = BindableProperty.Create(
            nameof(Shape),
            typeof(GaugeLogShape),
            typeof(GaugeViewLayoutBoundsBehavior),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnShapePropertyChanged);

        public GaugeLogShape Shape
        {
            get { return (GaugeLogShape)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }

        public GaugeViewLayoutBoundsBehavior()
        {
            _positioner = new GaugeViewLayoutPositioner();
        }

        protected override void OnAttachedTo(GaugeViewContainer bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += OnContainerPropertyChanged;
            // Runs after the base call so an already-parented container gets its bounds at once;
            // Calculate does nothing while AssociatedObject is null.
            Calculate();
        }

        protected override void OnDetachingFrom(GaugeViewContainer bindable)
        {
            base.OnDetachingFrom(bindable);
            // Unsubscribing here pairs with the subscription in OnAttachedTo, so a detached
            // container no longer triggers adjustments.
            bindable.PropertyChanged -= OnContainerPropertyChanged;
        }

        private static void OnShapePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = bindable as GaugeViewLayoutBoundsBehavior;
            behavior.Calculate();
        }

        private void Calculate()
        {
            // Guards against a Shape binding that resolves before the behavior is attached or
            // after it is detached.
            if (AssociatedObject == null)
            {
                return;
            }

            _positioner.Adjust(AssociatedObject);
        }

        private void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Parent change is acted on, and only when the new Parent is non-null; losing
            // the Parent leaves the bounds as they were.
            if (e.PropertyName == nameof(AssociatedObject.Parent))
            {
                // Indicates that the Parent component was loaded
                if (AssociatedObject?.Parent != null)
                {
                    Calculate();
                }
            }
        }
    }
}
