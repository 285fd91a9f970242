/*
 * Translates between PatternRunMode and a nullable RunMode in both directions, with null standing
 * for the pattern's Keep value. Each other member maps to the RunMode of the same name, so a round
 * trip returns the starting value. Values not listed throw ArgumentException in either direction.
 */
using System;

namespace Scalable
{
    public static class PatternRunModeExtension
    {
        public static RunMode? FromPattern(this PatternRunMode mode)
        {
            switch (mode)
            {
                case PatternRunMode.Keep:
                    // Keep has no RunMode counterpart and becomes null.
                    return null;

                case PatternRunMode.NoUse:
                    return RunMode.NoUse;

                case PatternRunMode.Heat:
                    return RunMode.Heat;

                case PatternRunMode.Cool:
                    return RunMode.Cool;

                case PatternRunMode.Fan:
                    return RunMode.Fan;

                case PatternRunMode.Dry:
                    return RunMode.Dry;

                case PatternRunMode.Auto:
                    return RunMode.Auto;

                default:
                    throw new ArgumentException($"対応しない値 {mode} が指定されました。");
            }
        }

        /// <summary>
        /// A null input becomes Keep. RunMode members not listed below, such as Auto_Cool, throw
        /// here instead of mapping to Auto.
        /// </summary>
        public static PatternRunMode ToPattern(this RunMode? mode)
        {
            if (mode == null)
            {
                return PatternRunMode.Keep;
            }

            switch (mode.Value)
            {
                case RunMode.NoUse:
                    return PatternRunMode.NoUse;

                case RunMode.Heat:
                    return PatternRunMode.Heat;

                case RunMode.Cool:
                    return PatternRunMode.Cool;

                case RunMode.Fan:
                    return PatternRunMode.Fan;

                case RunMode.Dry:
                    return PatternRunMode.Dry;

                case RunMode.Auto:
                    return PatternRunMode.Auto;

                default:
                    throw new ArgumentException($"対応しない値 {mode} が指定されました。");
            }
        }
    }
}
