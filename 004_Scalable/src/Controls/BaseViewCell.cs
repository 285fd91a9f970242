/*
 * Sets white as the iOS default background color of each cell derived from this one.
 */
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Xamarin.Forms;

namespace Scalable.Controls
{
	public class BaseViewCell : ViewCell
	{
		public BaseViewCell ()
		{
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Cell.SetDefaultBackgroundColor (On<Xamarin.Forms.PlatformConfiguration.iOS> (), Color.White);
		}
	}
}
