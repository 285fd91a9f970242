/*
 * A view cell that adds no members to CommandBindableViewCell.
 */
using Xamarin.Forms;

namespace Scalable.Controls
{
	public class AddButtonViewCell : CommandBindableViewCell
	{
		public AddButtonViewCell ()
		{
		}
	}
}
