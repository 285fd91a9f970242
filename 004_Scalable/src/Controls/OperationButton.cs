/*
 * Gives a LabelButton's content label a new resource dictionary holding a new Label style,
 * replacing whatever dictionary the label had.
 */
using Prism.Services;
using Scalable.Drivers;
using Scalable.Providers;
using Xamarin.Forms;

namespace Scalable.Controls
{
    /// <summary>
    /// 操作ボタンコントロール
    /// </summary>
    public class OperationButton : LabelButton
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public OperationButton ()
        {
            // スタイルを作る。
			var labelStyle = new Style (typeof(Label));

			// リソースに追加する。
			var operationButtonLabelResources = new ResourceDictionary ();
			// Added without a key, so it is registered as an implicit style for Label.
			operationButtonLabelResources.Add (labelStyle);

            ContentLabel.Resources = operationButtonLabelResources;
        }
    }
}
