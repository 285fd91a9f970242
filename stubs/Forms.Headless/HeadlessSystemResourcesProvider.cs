// Stand-in for the phone platform's ISystemResourcesProvider, which Application asks DependencyService
// for: the platform's own resources; headless there are none.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Forms.Headless
{
    public class HeadlessSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
