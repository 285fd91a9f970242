/*
 * A Xamarin.Forms page with no logic beyond building its layout.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class PatternOnOffPage : ContentPage
    {
        public PatternOnOffPage()
        {
            // Must run first so the page's declared controls exist.
            InitializeComponent();
        }
    }
}
