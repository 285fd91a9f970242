// Stand-in for Microsoft.AppCenter's AppCenter: Start does nothing, so no analytics or crash
// report leaves the machine.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
