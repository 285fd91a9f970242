/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in its paired
 * XAML.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class TemperatureRangeEditPage : ContentPage
    {
        #region Construction

        public TemperatureRangeEditPage()
        {
            // Named XAML elements stay null until this generated call has run.
            InitializeComponent();
        }
        #endregion
    }
}
