/*
 * Declares a Xamarin.Forms content page whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Scalable.Controls;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoftCoolPage : ContentPage
    {
        /// <summary>
        /// InitializeComponent, generated from the XAML, builds the page's controls; without it the
        /// page stays empty.
        /// </summary>
        public SoftCoolPage() => this.InitializeComponent();
    }
}
