/*
 * Maps the ventilation on/off pattern to a nullable bool and back: Keep is null, On is true and
 * Off is false.
 */
using System;

namespace Scalable
{
    public static class PatternVentilationRunStopExtension
    {
        public static bool? FromPattern(this PatternVentilationRunStop onOff)
        {
            switch (onOff)
            {
                case PatternVentilationRunStop.Keep:
                    return null;

                case PatternVentilationRunStop.On:
                    return true;

                case PatternVentilationRunStop.Off:
                    return false;

                default:
                    throw new ArgumentException($"対応しない値 {onOff} が指定されました。");
            }
        }

        public static PatternVentilationRunStop ToPattern(this bool? onOff)
        {
            if (onOff == null)
            {
                return PatternVentilationRunStop.Keep;
            }

            // Unlike the other ToPattern helpers, this cannot throw, since a non-null bool has
            // only two values.
            return onOff == false ? PatternVentilationRunStop.Off : PatternVentilationRunStop.On;
        }
    }
}
