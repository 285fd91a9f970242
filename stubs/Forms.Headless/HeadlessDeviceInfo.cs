// Stand-in for the phone platform's DeviceInfo (Device.Info): a portrait phone screen.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Forms.Headless
{
    public class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo() => CurrentOrientation = DeviceOrientation.Portrait;

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }
}
