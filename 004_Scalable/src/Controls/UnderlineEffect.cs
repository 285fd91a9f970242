/*
 * Effect hook that the platform resolves under the id Scalable.UnderlineEffect.
 */
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class UnderlineEffect : RoutingEffect
    {
        public UnderlineEffect() : base("Scalable.UnderlineEffect")
        {
        }
    }
}
