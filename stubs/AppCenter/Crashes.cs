// Stand-in for Microsoft.AppCenter.Crashes: only named as a service to AppCenter.Start.
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
