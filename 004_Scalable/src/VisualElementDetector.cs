/*
 * Attached PageSize property that, once set on a Page in XAML, hands that page to the shared
 * IVisualElementService so the page's size events get published.
 */
using CommonServiceLocator;
using Scalable;
using Xamarin.Forms;

namespace Scalable
{
    public static class VisualElementDetector
    {
        public static readonly BindableProperty PageSizeProperty =
        BindableProperty.Create("PageSize",
            typeof(bool),
            typeof(VisualElementDetector),
            false, propertyChanged: (bindable, oldValue, newValue) =>
            {
                // Attaching the property to anything other than a Page throws.
                if (!(bindable is Page page))
                    throw new System.Exception("Your views isn't Page");

                var service = ServiceLocator.Current.GetInstance<IVisualElementService>();

                // The service keeps a single page, so each newly flagged page replaces the one
                // tracked before.
                if (service != null)
                    service.Page = page;
            });

        public static bool GetPageSize(BindableObject bindableObject) =>
            (bool)bindableObject.GetValue(PageSizeProperty);

        public static void SetPageSize(BindableObject bindingObject, bool value) =>
            bindingObject.SetValue(PageSizeProperty, value);
    }
}
