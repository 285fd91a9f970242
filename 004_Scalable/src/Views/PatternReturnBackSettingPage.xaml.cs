/*
 * Xamarin.Forms page defined entirely by its compiled XAML, with no code-behind logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatternReturnBackSettingPage : ContentPage
	{
        #region 初期化処理 (1) ～ (6)
        // (1)初期化
        public PatternReturnBackSettingPage ()
		{
            // Loads the XAML markup; named elements are unavailable before this call.
            InitializeComponent();
        }
        #endregion    // #region 初期化処理 (1) ～ (6)
    }
}
