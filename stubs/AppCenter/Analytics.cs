// Stand-in for Microsoft.AppCenter.Analytics: only named as a service to AppCenter.Start.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
