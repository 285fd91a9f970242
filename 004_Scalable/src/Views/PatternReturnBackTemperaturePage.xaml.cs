/*
 * Code-behind for a Xamarin.Forms XAML page, whose markup is compiled at build time; its
 * constructor only loads that markup.
 */
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternReturnBackTemperaturePage
    {
        public PatternReturnBackTemperaturePage()
        {
            InitializeComponent();
        }
    }
}
