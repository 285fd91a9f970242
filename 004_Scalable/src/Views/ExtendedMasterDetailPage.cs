using Xamarin.Forms;

namespace Scalable.Views
{
    /// <summary>
    /// A MasterDetailPage with a bindable MasterIsExtended flag, set while the master pane is
    /// extended.
    /// </summary>
    public class ExtendedMasterDetailPage : MasterDetailPage
    {
        public static readonly BindableProperty MasterIsExtendedProperty =
            BindableProperty.Create(nameof(MasterIsExtended), typeof(bool), typeof(ExtendedMasterDetailPage), false);

        public bool MasterIsExtended
        {
            get { return (bool)GetValue(MasterIsExtendedProperty); }
            set { SetValue(MasterIsExtendedProperty, value); }
        }
    }
}
