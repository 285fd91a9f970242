/*
 * Code-behind for a page whose only work is loading its XAML.
 */
using Xamarin.Forms;

namespace Scalable.Views {
    public partial class SecretPage : ContentPage {
        public SecretPage () {
            this.InitializeComponent ();
        }
    }
}
