/*
 * Makes a ToggleButton act as one member of a radio group, and shows its image in grayscale while
 * disabled. The group is implicit: buttons exclude each other only when they share the same
 * Layout<View> parent.
 */
using FFImageLoading.Transformations;

using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

namespace Scalable.Controls
{
/// <summary>
/// ラジオボタンクラス.
/// </summary>
public class RadioButton : ToggleButton
{
/// <summary>
/// コンストラクタ.
/// </summary>
public RadioButton()
{
PropertyChanged += (s, e) =>
{
if (e.PropertyName == nameof(IsEnabled))
{
try
{
// Disabled gets a grayscale transformation; enabled sets null to remove it. Any
// NullReferenceException here is swallowed and the image is left as it was.
ContentImage.Transformations = IsEnabled
? null
: new System.Collections.Generic.List<FFImageLoading.Work.ITransformation>
{
new ColorSpaceTransformation(FFColorMatrix.GrayscaleColorMatrix),
};
}
catch (System.NullReferenceException)
{
}
}
};
}

/// <summary>
/// 親ビューが存在する場合、他コントロールのチェック状態を解除.<para />
/// 親ビューが存在しない場合、チェック状態を固定化.<para />
/// どちらの場合も基イベントを発火.
/// </summary>
/// <param name="sender">イベント送信元.</param>
/// <param name="e">イベント引数.</param>
protected override void OnViewTapped(object sender, EventArgs e)
{
if (!IsEnabled)
{
return;
}

// A parent that isn't a Layout<View>, or no parent at all, leads to the else branch, where the
// button just checks itself and a tap can never uncheck it.
Layout<View> layout = Parent as Layout<View>;

if (layout != null)
{
foreach (RadioButton element in layout.Children.OfType<RadioButton>())
{
// This includes the tapped button, so it ends checked and every sibling RadioButton ends
// unchecked.
element.IsChecked = element == this;
}
}
else
{
IsChecked = true;
}

base.OnViewTapped(sender, e);
}
}
}
