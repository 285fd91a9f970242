/*
 * Converts a temperature pitch to a decimal step, 1.0 for One and 0.5 otherwise, and to an integer
 * step that also depends on the unit.
 */
using System;

namespace Scalable
{
    public static class TemperaturePitchExtension
    {
        public static decimal ToStep(this TemperaturePitch pitch)
        {
            return pitch == TemperaturePitch.One ? 1.0M : 0.5M;
        }

        public static int ToDtStep(this TemperaturePitch pitch, TemperatureUnit unit)
        {
            // Fahrenheit allows only a one-degree pitch; any other pitch combined with Fahrenheit
            // throws ArgumentException.
            if (unit == TemperatureUnit.Fahrenheit && pitch != TemperaturePitch.One)
            {
                throw new ArgumentException("使用できない温度単位と温度間隔です。");
            }

            if (unit == TemperatureUnit.Fahrenheit)
            {
                return 1;
            }

            // For Celsius, One gives 2 and any other pitch gives 1, which is the decimal step
            // divided by 0.5.
            return pitch == TemperaturePitch.One ? 2 : 1;
        }
    }
}
