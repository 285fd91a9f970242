/*
 * Converts between PatternRunStop and a nullable RunStop. Keep corresponds to null, and On and Off
 * map to their namesakes in both directions. Unknown values in either direction throw
 * ArgumentException.
 */
using System;

namespace Scalable
{
    public static class PatternRunStopExtension
    {
        public static RunStop? FromPattern(this PatternRunStop onOff)
        {
            switch (onOff)
            {
                case PatternRunStop.Keep:
                    return null;

                case PatternRunStop.On:
                    return RunStop.On;

                case PatternRunStop.Off:
                    return RunStop.Off;

                default:
                    throw new ArgumentException($"対応しない値 {onOff} が指定されました。");
            }
        }

        public static PatternRunStop ToPattern(this RunStop? onOff)
        {
            if (onOff == null)
            {
                return PatternRunStop.Keep;
            }

            switch (onOff.Value)
            {
                case RunStop.Off:
                    return PatternRunStop.Off;

                case RunStop.On:
                    return PatternRunStop.On;

                // Reached only by a RunStop outside Off and On, e.g. an undefined integer cast to
                // the enum.
                default:
                    throw new ArgumentException($"対応しない値 {onOff} が指定されました。");
            }
        }
    }
}
