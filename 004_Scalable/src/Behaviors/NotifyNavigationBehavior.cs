/*
 * Forwards a page's Appearing and Disappearing events to its BindingContext when that context
 * implements the matching interface. A context that implements IFirstAppearingAware also gets
 * OnFirstAppearing once, tracked per object in a weak table, so the flag lives as long as the
 * context without a field on it.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Scalable.Behaviors
{
    public class NotifyNavigationBehavior : BindableBehavior<Page>
    {
        protected override void OnAttachedTo(Page bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.Appearing += OnAppearing;
            bindable.Disappearing += OnDisappearing;
        }

        protected override void OnDetachingFrom(Page bindable)
        {
            bindable.Disappearing -= OnDisappearing;
            bindable.Appearing -= OnAppearing;

            base.OnDetachingFrom(bindable);
        }

        void OnAppearing(object sender, EventArgs eventArgs)
        {
            (AssociatedObject.BindingContext as IAppearingAware)?.OnAppearing();

            // OnFirstAppearing runs before MarkLoaded, so if it throws, the next appearance calls
            // it again.
            if (AssociatedObject.BindingContext is IFirstAppearingAware firstBindingContext && !firstBindingContext.IsLoaded())
            {
                firstBindingContext.OnFirstAppearing();
                firstBindingContext.MarkLoaded();
            }
        }

        void OnDisappearing(object sender, EventArgs eventArgs)
        {
            (AssociatedObject.BindingContext as IDisappearingAware)?.OnDisappearing();
        }
    }

    public static class FirstAppearingAwareExtension
    {
        /// <summary>
        /// Weak keys let a context be collected along with its flag; a context with no entry gets a
        /// new holder whose Value is false.
        /// </summary>
        static readonly ConditionalWeakTable<IFirstAppearingAware, Holder<bool>> holdPlaceState = new ConditionalWeakTable<IFirstAppearingAware, Holder<bool>>();

        public static bool IsLoaded(this IFirstAppearingAware self)
        {
            return holdPlaceState.GetOrCreateValue(self).Value;
        }

        public static void MarkLoaded(this IFirstAppearingAware self)
        {
            holdPlaceState.GetOrCreateValue(self).Value = true;
        }
    }

    class Holder<T> where T : struct
    {
        public T Value { get; set; }
    }
}
