/*
 * Code-behind for a content page whose layout comes from compiled XAML; it adds nothing beyond
 * loading that markup.
 */
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Reactive.Bindings.Extensions;
using System.Reactive.Concurrency;
using Prism.Services;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZonePage : ContentPage
    {
        public ZonePage()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
