// Stand-in for Prism's IDependencyService: hands on to Xamarin.Forms' DependencyService.
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IDependencyService
    {
        T Get<T>() where T : class;
    }

    public class DependencyService : IDependencyService
    {
        public T Get<T>() where T : class => Xamarin.Forms.DependencyService.Get<T>();
    }
}
