// Stand-in for Prism's ViewModelLocator: the AutowireViewModel attached property; set true, it
// makes the view model that ViewModelLocationProvider names the element's BindingContext.
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        /// <summary>
        /// This stub types the property as bool with default false, where Prism uses a nullable
        /// bool that defaults to null.
        /// </summary>
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    if ((bool)newValue)
                    {
                        ViewModelLocationProvider.AutoWireViewModelChanged(bindable,
                            (view, viewModel) => ((BindableObject)view).BindingContext = viewModel);
                    }
                });

        public static bool GetAutowireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }
    }
}
