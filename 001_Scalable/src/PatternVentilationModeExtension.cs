/*
 * Converts between PatternVentilationMode and a nullable VentilationMode in both directions, with
 * Keep standing for null. The six real modes (Off, Bypass, HeatExchange, Auto, TwentyFour and
 * Night) map one-to-one to their namesakes, so converting there and back returns the starting
 * value.
 */
using System;

namespace Scalable
{
    public static class PatternVentilationModeExtension
    {
        public static VentilationMode? FromPattern(this PatternVentilationMode ventilation)
        {
            switch (ventilation)
            {
                // Keep is the only pattern value with no ventilation mode and becomes null.
                case PatternVentilationMode.Keep:
                    return null;

                case PatternVentilationMode.Off:
                    return VentilationMode.Off;

                case PatternVentilationMode.Bypass:
                    return VentilationMode.Bypass;

                case PatternVentilationMode.HeatExchange:
                    return VentilationMode.HeatExchange;

                case PatternVentilationMode.Auto:
                    return VentilationMode.Auto;

                case PatternVentilationMode.TwentyFour:
                    return VentilationMode.TwentyFour;

                case PatternVentilationMode.Night:
                    return VentilationMode.Night;

                default:
                    // An undefined pattern value, e.g. an integer cast to the enum, throws
                    // ArgumentException.
                    throw new ArgumentException($"対応しない値 {ventilation} が指定されました。");
            }
        }

        public static PatternVentilationMode ToPattern(this VentilationMode? ventilation)
        {
            // A null input returns Keep before the switch runs, so the switch only sees real
            // modes.
            if (ventilation == null)
            {
                return PatternVentilationMode.Keep;
            }

            switch (ventilation.Value)
            {
                case VentilationMode.Off:
                    return PatternVentilationMode.Off;

                case VentilationMode.Bypass:
                    return PatternVentilationMode.Bypass;

                case VentilationMode.HeatExchange:
                    return PatternVentilationMode.HeatExchange;

                case VentilationMode.Auto:
                    return PatternVentilationMode.Auto;

                case VentilationMode.TwentyFour:
                    return PatternVentilationMode.TwentyFour;

                case VentilationMode.Night:
                    return PatternVentilationMode.Night;

                default:
                    // Any VentilationMode outside the six listed throws rather than picking a
                    // default.
                    throw new ArgumentException($"対応しない値 {ventilation} が指定されました。");
            }
        }
    }
}
