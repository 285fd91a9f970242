/*
 * A ListView that clears its selection right after each item is selected, so no row stays
 * selected; the null check stops the reset from handling its own re-raised event.
 */
using Xamarin.Forms;

namespace Scalable.Controls 
{
	public class NotHighLightListView : ListView
	{
		public NotHighLightListView() 
		{
			ItemSelected += (s,e) => OnItemSelectedChanged(s,e);
		}
		public NotHighLightListView(ListViewCachingStrategy strategy) : base(strategy)
		{
			ItemSelected += (s, e) => OnItemSelectedChanged(s, e);
		}
		protected virtual void OnItemSelectedChanged(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
			{
				return;
			}
			((ListView)sender).SelectedItem = null;
		}
	}
}
