/*
 * Code-behind for a compiled Xamarin.Forms XAML page; its constructor only builds the layout that
 * the markup declares.
 */
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternReturnBackTimePage
    {
        public PatternReturnBackTimePage()
        {
            InitializeComponent();
        }
    }
}
