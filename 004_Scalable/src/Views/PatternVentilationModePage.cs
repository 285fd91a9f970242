/*
 * Xamarin.Forms content page whose constructor builds its layout by calling InitializeComponent.
 */
using Xamarin.Forms;
using Scalable.Controls;

namespace Scalable.Views
{
    public partial class PatternVentilationModePage : ContentPage
    {
        public PatternVentilationModePage ()
        {
            InitializeComponent ();
        }
    }
}
