/*
 * Adds a hit test that reports whether a point lies inside a label's layout rectangle.
 */
using Xamarin.Forms;

namespace Scalable.Controls
{
    /// <summary>
    /// ラベル拡張メソッドクラス。
    /// </summary>
    public static class LabelExtensions
    {
        /// <summary>
        /// 指定座標がラベルの中に入っているかどうか確認する。
        /// </summary>
        /// <returns>入っているならtrue、入っていないならfalse。</returns>
        /// <param name="positionX">X座標。</param>
        /// <param name="positionY">Y座標。</param>
        public static bool ContainsPosition(this Label label, double positionX, double positionY)
        {
            var x1 = label.X;
            var x2 = label.X + label.Width;
            var y1 = label.Y;
            var y2 = label.Y + label.Height;
            // Both edges count as inside: with X 10 and Width 50, a positionX from 10 through 60
            // returns true. The point must be in the same coordinates as the label's X and Y.
            return (x1 <= positionX && positionX <= x2) && (y1 <= positionY && positionY <= y2);
        }
    }
}
