using System;

namespace Scalable.Utilities
{
    public static class UrlUtility
    {
        /// <summary>
        /// 与えられた URL が http:// または https:// から始まっているか確認します。
        /// </summary>
        /// <param name="url">確認する URL</param>
        /// <returns>HTTP や HTTPS から始まるなら true 、それ以外なら false</returns>
        public static bool HasScheme(this string url) =>
            url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
            url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
    }
}
