/*
 * A button with a boolean checked state that swaps its content image and raises Checked or
 * Unchecked on each change. Four bindable properties drive it through their change callbacks.
 * IsChecked picks CheckedImage or UncheckedImage for ContentImage. Each image property replaces
 * the shown image only when it matches the current state. Orientation is pushed into
 * ContentLayout. Every callback ignores a bindable that isn't a ToggleButton and skips a null
 * layout or image.
 */
using Scalable.Converters;

using System;

using Xamarin.Forms;

namespace Scalable.Controls
{
/// <summary>
/// トグルボタンクラス.
/// </summary>
public class ToggleButton : ButtonBase
{
/// <summary>
/// コンストラクタ.
/// </summary>
public ToggleButton()
{
}

/// <summary>
/// チェック状態になった時に発火するイベント.
/// </summary>
public event EventHandler Checked;

/// <summary>
/// チェック状態ではなくなった時に発火するイベント.
/// </summary>
public event EventHandler Unchecked;

/// <summary>
/// 表示の向きを取得、設定.
/// </summary>
public StackOrientation Orientation
{
get { return (StackOrientation)GetValue(OrientationProperty); }
set { SetValue(OrientationProperty, value); }
}

/// <summary>
/// 表示の向きを取得、設定する際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnOrientationChanged(BindableObject bindable, StackOrientation oldValue, StackOrientation newValue)
{
// The callbacks are static, so the sender is cast back, and any other bindable type is ignored.
ToggleButton toggleButton = bindable as ToggleButton;

if (toggleButton == null)
{
return;
}

// When ContentLayout is null the value is only stored; nothing in this class applies it to a
// layout later.
if (toggleButton.ContentLayout != null)
{
toggleButton.ContentLayout.Orientation = newValue;
}
}

/// <summary>
/// チェック状態ではあるかどうか取得、設定.
/// </summary>
public bool IsChecked
{
get { return (bool)GetValue(IsCheckedProperty); }
set { SetValue(IsCheckedProperty, value); }
}

/// <summary>
/// チェック状態ではあるかどうか取得、設定する際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnCheckedChanged(BindableObject bindable, bool oldValue, bool newValue)
{
ToggleButton toggleButton = bindable as ToggleButton;

if (toggleButton == null)
{
return;
}

// BindableProperty skips equal values, so this runs once per real transition. false→true raises
// Checked and true→false raises Unchecked, each after the image is swapped, so handlers see the
// new image.
if (newValue == true)
{
if ((toggleButton.ContentImage != null))
{
// A null CheckedImage clears the image.
toggleButton.ContentImage.Source = toggleButton.CheckedImage;
}

toggleButton.Checked?.Invoke(toggleButton, EventArgs.Empty);
}
else
{
if ((toggleButton.ContentImage != null))
{
toggleButton.ContentImage.Source = toggleButton.UncheckedImage;
}

toggleButton.Unchecked?.Invoke(toggleButton, EventArgs.Empty);
}
}

/// <summary>
/// チェック状態の表示画像を取得、設定.
/// </summary>
[TypeConverter(typeof(StringToImageSourceConverter))]
public FileImageSource CheckedImage
{
get { return (FileImageSource)GetValue(CheckedImageProperty); }
set { SetValue(CheckedImageProperty, value); }
}

/// <summary>
/// チェック状態の表示画像を取得、設定した時に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnCheckedImageChanged(BindableObject bindable, FileImageSource oldValue, FileImageSource newValue)
{
ToggleButton toggleButton = bindable as ToggleButton;

if (toggleButton == null)
{
return;
}

// Changing CheckedImage while unchecked only stores it; it appears at the next false→true
// transition through OnCheckedChanged.
if (toggleButton.ContentImage != null && toggleButton.IsChecked)
{
toggleButton.ContentImage.Source = newValue;
}
}

/// <summary>
/// チェック状態を解除された状態の表示画像を取得、設定.
/// </summary>
[TypeConverter(typeof(StringToImageSourceConverter))]
public FileImageSource UncheckedImage
{
get { return (FileImageSource)GetValue(UncheckedImageProperty); }
set { SetValue(UncheckedImageProperty, value); }
}

/// <summary>
/// チェック状態を解除された状態の表示画像を取得、設定した時に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnUncheckedImageChanged(BindableObject bindable, FileImageSource oldValue, FileImageSource newValue)
{
ToggleButton toggleButton = bindable as ToggleButton;

if (toggleButton == null)
{
return;
}

// This mirrors the checked case. Because IsChecked defaults to false, setting UncheckedImage on a
// new button shows it at once, while CheckedImage waits for the first check.
if (toggleButton.ContentImage != null && toggleButton.IsChecked == false)
{
toggleButton.ContentImage.Source = newValue;
}
}

/// <summary>
/// <see cref="Orientation"/> のバインドをサポート.
/// </summary>
public static readonly BindableProperty OrientationProperty =
BindableProperty.Create(
nameof(Orientation),
typeof(StackOrientation),
typeof(ToggleButton),
StackOrientation.Horizontal,
BindingMode.TwoWay,
null,
(bindable, oldValue, newValue) =>
{
OnOrientationChanged(bindable, (StackOrientation)oldValue, (StackOrientation)newValue);
});

/// <summary>
/// <see cref="IsChecked"/> のバインドをサポート.
/// </summary>
public static readonly BindableProperty IsCheckedProperty =
BindableProperty.Create(
nameof(IsChecked),
typeof(bool),
typeof(ToggleButton),
false,
BindingMode.TwoWay,
null,
(bindable, oldValue, newValue) =>
{
// With a default of false, a new button starts unchecked without raising Unchecked, since no
// change occurs until IsChecked first becomes true.
OnCheckedChanged(bindable, (bool)oldValue, (bool)newValue);
});

/// <summary>
/// <see cref="CheckedImage"/> のバインドをサポート.
/// </summary>
public static readonly BindableProperty CheckedImageProperty =
BindableProperty.Create(
nameof(CheckedImage),
typeof(FileImageSource),
typeof(ToggleButton),
null,
BindingMode.TwoWay,
null,
(bindable, oldValue, newValue) =>
{
// The as casts pass null to the handler for any value that isn't a FileImageSource, which clears
// the image if that state is showing.
OnCheckedImageChanged(bindable, oldValue as FileImageSource, newValue as FileImageSource);
});

/// <summary>
/// <see cref="UncheckedImage"/> のバインドをサポート.
/// </summary>
public static readonly BindableProperty UncheckedImageProperty =
BindableProperty.Create(
nameof(UncheckedImage),
typeof(FileImageSource),
typeof(ToggleButton),
null,
BindingMode.TwoWay,
null,
(bindable, oldValue, newValue) =>
{
OnUncheckedImageChanged(bindable, oldValue as FileImageSource, newValue as FileImageSource);
});
}
}
