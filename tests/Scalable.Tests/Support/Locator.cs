using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CommonServiceLocator;

namespace Scalable.Tests.Support
{
    /// <summary>
    /// Until a test starts the app (which sets its own locator), Log and the drivers find no
    /// services, as on a device before App runs.
    /// </summary>
    internal sealed class EmptyLocator : ServiceLocatorImplBase
    {
        [ModuleInitializer]
        internal static void Install()
        {
            if (!ServiceLocator.IsLocationProviderSet)
            {
                ServiceLocator.SetLocatorProvider(() => new EmptyLocator());
            }
        }

        protected override object DoGetInstance(Type serviceType, string key) => null;

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => Array.Empty<object>();
    }
}
