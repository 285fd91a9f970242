/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class PatternInhibitPage : ContentPage
    {
        public PatternInhibitPage()
        {
            // Builds the XAML-declared content; it must run before that content is used.
            this.InitializeComponent();
        }
    }
}
