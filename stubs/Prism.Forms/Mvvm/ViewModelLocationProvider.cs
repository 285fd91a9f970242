// Stand-in for Prism's ViewModelLocationProvider: names a view's view model through the resolver
// the app sets, and builds it through the factory the application joins to its container.
using System;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static Func<Type, Type> viewTypeToViewModelTypeResolver;
        private static Func<object, Type, object> viewModelFactory = (view, type) => Activator.CreateInstance(type);

        public static void SetDefaultViewTypeToViewModelTypeResolver(Func<Type, Type> resolver)
        {
            viewTypeToViewModelTypeResolver = resolver;
        }

        /// <summary>
        /// The factory gets the view as well as the view-model type, so what it builds can be tied
        /// to that view.
        /// </summary>
        public static void SetDefaultViewModelFactory(Func<object, Type, object> factory)
        {
            viewModelFactory = factory;
        }

        /// <summary>
        /// A view whose resolver names no type is left as it is.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var viewModelType = viewTypeToViewModelTypeResolver?.Invoke(view.GetType());
            if (viewModelType == null)
            {
                return;
            }
            setDataContextCallback(view, viewModelFactory(view, viewModelType));
        }
    }
}
