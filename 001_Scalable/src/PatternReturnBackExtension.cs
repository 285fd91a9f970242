/*
 * Converts an optional ReturnBack into the pattern enum: null means Keep, Release stays Release,
 * and Cool, Heat and Both all collapse into Setting.
 */
using System;

namespace Scalable
{
    public static class PatternReturnBackExtension
    {
        public static PatternReturnBack ToPattern(this ReturnBack? returnBack)
        {
            if (returnBack == null)
            {
                return PatternReturnBack.Keep;
            }

            if (returnBack.HasValue)
            {
                switch (returnBack.Value)
                {
                    case ReturnBack.Release:
                        return PatternReturnBack.Release;

                    case ReturnBack.Cool:
                    case ReturnBack.Heat:
                    case ReturnBack.Both:
                        return PatternReturnBack.Setting;
                }
            }

            // Any other non-null value falls through to this point and throws.
            throw new ArgumentException($"対応しない値 {returnBack} が指定されました。");
        }
    }
}
