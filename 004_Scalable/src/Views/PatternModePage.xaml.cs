/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternModePage : ContentPage
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the XAML; without it the page shows
        /// nothing.
        /// </summary>
        public PatternModePage() => InitializeComponent();
    }
}
