/*
 * Gives OperationPage, a XAML-compiled ContentPage that also implements ISecondaryExpandable, a
 * public parameterless constructor that runs only the base constructor.
 */
namespace Scalable.Views
{
    using Prism.Navigation;
    using Prism.Services;
    using Scalable.Controls;
    using Scalable.Drivers;
    using Scalable.Services;
    using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OperationPage : ContentPage, ISecondaryExpandable
	{
        public OperationPage() : base()
        { }
	}
}
