/*
 * Converts between PatternSave and a nullable Save in both directions. Only Keep corresponds to
 * null; PatternSave.None maps to Save.None, which is a real value and not an absent one. X, Fifty
 * and Off map to their namesakes.
 */
using System;

namespace Scalable
{
    public static class PatternSaveExtension
    {
        public static Save? FromPattern(this PatternSave save)
        {
            switch (save)
            {
                case PatternSave.Keep:
                    return null;

                case PatternSave.None:
                    return Save.None;

                case PatternSave.X:
                    return Save.X;

                case PatternSave.Fifty:
                    return Save.Fifty;

                case PatternSave.Off:
                    return Save.Off;

                default:
                    // Unknown values throw ArgumentException in either direction.
                    throw new ArgumentException($"対応しない値 {save} が指定されました。");
            }
        }

        public static PatternSave ToPattern(this Save? save)
        {
            if (save == null)
            {
                return PatternSave.Keep;
            }

            switch (save.Value)
            {
                case Save.None:
                    return PatternSave.None;

                case Save.X:
                    return PatternSave.X;

                case Save.Fifty:
                    return PatternSave.Fifty;

                case Save.Off:
                    return PatternSave.Off;

                default:
                    throw new ArgumentException($"対応しない値 {save} が指定されました。");
            }
        }
    }
}
