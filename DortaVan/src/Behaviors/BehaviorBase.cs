/*
 * Gives a behavior a handle on the control it is attached to, and keeps the behavior's
 * BindingContext equal to the control's so that bindings set on the behavior resolve against the
 * same data. The context is copied on attach and again on every change. The handler and the
 * reference are dropped on detach.
 */
using System;
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;

            // A control with no context yet leaves the behavior's context untouched until the
            // change handler copies one in.
            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
