using Xamarin.Forms;

namespace Scalable.Views
{
	/// <summary>
	/// Page to select how a pattern is saved.
	/// </summary>
    public partial class PatternSavePage : ContentPage
    {
        #region Constructors

        public PatternSavePage()
		{
			// Builds the Done toolbar button and option rows declared in the XAML.
			InitializeComponent();
		}

		#endregion
	}
}
