/*
 * Steps a fan speed to the next one in the cycle HH → H → L → HH. When shift is true, the step
 * down from HH or from H first passes through a shifted stage, H_Shift or L_Shift.
 */
namespace Scalable
{
    public static class FanSpeedExtensions
    {
        public static FanSpeed Next(this FanSpeed current, bool shift)
        {
            switch (current)
            {
                case FanSpeed.HH:
                    return shift ? FanSpeed.H_Shift : FanSpeed.H;

                case FanSpeed.H_Shift:
                    return FanSpeed.H;

                case FanSpeed.H:
                    return shift ? FanSpeed.L_Shift : FanSpeed.L;

                case FanSpeed.L_Shift:
                    return FanSpeed.L;

                case FanSpeed.L:
                // L and any value not listed wrap back to HH.
                default:
                    return FanSpeed.HH;
            }
        }
    }
}
