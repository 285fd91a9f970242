// Stand-in for Prism's IPlatformInitializer: the platform's host registers its own types here.
using Prism.Ioc;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
