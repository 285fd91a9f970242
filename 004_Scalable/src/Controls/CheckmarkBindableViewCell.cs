using Xamarin.Forms;

namespace Scalable.Controls
{
/// <summary>
/// BindableViewクラス.
/// </summary>
public class CheckmarkBindableViewCell : BaseViewCell
{
/// <summary>
/// コンストラクタ.
/// </summary>
public CheckmarkBindableViewCell()
{
}

/// <summary>
/// チェック状態を取得、設定.
/// </summary>
public bool IsChecked
{
get { return (bool)GetValue(IsCheckedProperty); }
set { SetValue(IsCheckedProperty, value); }
}

/// <summary>
/// タップされた時に発火.
/// </summary>
protected override void OnTapped()
{
base.OnTapped();
// A tap only ever checks the cell; unchecking must come from outside, such as a binding or code
// that sets the others.
IsChecked = true;
}

/// <summary>
/// <see cref="IsChecked"/> のバインドをサポート.
/// </summary>
public static readonly BindableProperty IsCheckedProperty =
BindableProperty.Create(
nameof(IsChecked),
typeof(bool),
typeof(CheckmarkBindableViewCell),
false,
BindingMode.TwoWay);
}
}
