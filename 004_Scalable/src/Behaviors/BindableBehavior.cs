/*
 * Base behavior that stores the control it is attached to and keeps its own BindingContext equal
 * to that control's, so bindings declared on the behavior resolve against the control's context.
 * Attaching copies any existing context and subscribes to context changes; detaching unsubscribes
 * and clears the stored control.
 */
using System;
using Xamarin.Forms;

namespace Scalable.Behaviors
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);

            AssociatedObject = bindable;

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
            // Cleared only after the handler is removed, so no context change can reach the
            // handler while AssociatedObject is null.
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
