/*
 * Turns a bound value into an image path string: null passes through, non-strings throw, and only
 * on UWP is a path not already under "Images/" given that prefix; other platforms get the string
 * unchanged.
 */
using System;
using Xamarin.Forms;

namespace Scalable.Providers
{
    /// <summary>
    /// 画像パス取得
    /// </summary>
    public static class ImageProvider
    {
        /// <summary>
        /// 画像パスを取得する
        /// </summary>
        public static string GetPath(object value)
        {
            if (value == null)
            {
                return null;
            }

            var path = value as string;
            if (path == null)
            {
                var message = string.Format("Cannot convert \"{0}\" into {1}", value, typeof(ImageSource));
                throw new InvalidOperationException(message);
            }

            // This check keeps the prefix from being added twice, e.g. "Images/a.png" stays as is,
            // while "a.png" becomes "Images/a.png" on UWP.
            if (path.StartsWith("Images/") == false)
            {
                var platform = Device.RuntimePlatform;
                if (platform == Device.UWP)
                {
                    path = "Images/" + path;
                }
            }

            return path;
        }
    }
}
