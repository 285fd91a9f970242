/*
 * Code-behind for a XAML page whose constructor only loads its markup.
 */
using Scalable.Controls;

using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class PatternDayOfSchedulePage : ContentPage
    {
        public PatternDayOfSchedulePage()
        {
            InitializeComponent();
        }
    }
}
