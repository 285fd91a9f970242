/*
 * Builds a view that shows a single image in a padded, centered horizontal stack and keeps a
 * command beside it. The constructor assembles the layout; nothing in this class runs or watches
 * Command, which is only stored for other code to read.
 */
using Xamarin.Forms;

namespace Scalable.Controls
{
/// <summary>
/// コマンド実行専用のボタンクラス.<para />
/// デザイン以外に使用する事はありません.
/// </summary>
public class MenuButton : ContentView
{
/// <summary>
/// 実行するコマンド.
/// </summary>
public System.Windows.Input.ICommand Command { get; set; }

/// <summary>
/// 画像で初期化をするコンストラクタ.
/// </summary>
/// <param name="imageSource">ボタンに表示する画像.</param>
/// <param name="command">実行するコマンド.</param>
public MenuButton(ImageSource imageSource, System.Windows.Input.ICommand command)
{
var mainLayout = new StackLayout
{
HorizontalOptions = LayoutOptions.CenterAndExpand,
VerticalOptions = LayoutOptions.CenterAndExpand,
Orientation = StackOrientation.Horizontal,
Padding = new Thickness(8, 8),
};

// The fixed 40x40 request with AspectFit keeps the whole source image inside that square, leaving
// empty bands when its ratio differs.
var image = new Image
{
Source = imageSource,
WidthRequest = 40,
HeightRequest = 40,
VerticalOptions = LayoutOptions.Center,
HorizontalOptions = LayoutOptions.Center,
Aspect = Aspect.AspectFit,
};

mainLayout.Children.Add(image);

Command = command;

Content = mainLayout;
}
}
}
