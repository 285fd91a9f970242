/*
 * Shows an image button that moves a louver setting forward on each click and draws the icon for
 * the current louver and run mode. A change to either the Louver or the Mode bindable property
 * goes through SetLouverImage. It builds a file name in GetImagePath, resolves it with
 * ImageProvider and takes the image from a cache shared by all instances. A click writes the next
 * louver back through the two-way Louver property, which triggers the same redraw.
 */
using System.Collections.Generic;
using Prism.Services;
using Scalable.Drivers;
using Scalable.Providers;
using Xamarin.Forms;

namespace Scalable.Controls
{
    /// <summary>
    /// ルーバー切り替えボタン。
    /// </summary>
    public class LouverSwitch : ContentView
    {
        /// <summary>
        /// イメージキャッシュ。
        /// </summary>
        private static Dictionary<string, FileImageSource> imageCache = new Dictionary<string, FileImageSource>();

        /// <summary>
        /// Created in InitializeLayout from the constructor; the change callbacks write its Image,
        /// so they need it to exist.
        /// </summary>
        private ImageButton button;

        /// <summary>
        /// ルーバープロパティ。
        /// </summary>
        public static readonly BindableProperty LouverProperty =
            BindableProperty.Create(
                propertyName: nameof(Louver),
                returnType: typeof(Louver),
                declaringType: typeof(LouverSwitch),
                defaultValue: default(Louver),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => OnLouverChanged(bindable, (Louver)oldValue, (Louver)newValue));

        /// <summary>
        /// 運転モードプロパティ。
        /// </summary>
        public static readonly BindableProperty ModeProperty =
            BindableProperty.Create(
                propertyName: nameof(Mode),
                returnType: typeof(RunMode),
                declaringType: typeof(LouverSwitch),
                defaultValue: RunMode.NoUse,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => OnModeChanged(bindable, (RunMode)oldValue, (RunMode)newValue));

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public LouverSwitch()
        {
            // Runs before any property can be set, since object initializers and bindings apply
            // after the constructor and their callbacks use the button.
            InitializeLayout();
        }

        /// <summary>
        /// ルーバー。
        /// </summary>
        public Louver Louver
        {
            get { return (Louver)GetValue(LouverProperty); }
            set { SetValue(LouverProperty, value); }
        }

        /// <summary>
        /// ルーバーが変更されたら、ビューにルーバーの画像を設定する。
        /// </summary>
        private static void OnLouverChanged(BindableObject bindable, Louver oldValue, Louver newValue)
        {
            var view = (LouverSwitch)bindable;
            // Pairs the new louver with the current mode, because the icon depends on both.
            SetLouverImage(view, newValue, view.Mode);
        }

        /// <summary>
        /// 運転モード。
        /// </summary>
        public RunMode Mode
        {
            get { return (RunMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// 運転モードが変更されたら、ビューにルーバーの画像を設定する。
        /// </summary>
        private static void OnModeChanged(BindableObject bindable, RunMode oldValue, RunMode newValue)
        {
            var view = (LouverSwitch)bindable;
            SetLouverImage(view, view.Louver, newValue);
        }

        /// <summary>
        /// レイアウトを初期化する。
        /// </summary>
        void InitializeLayout()
        {
            var dependencyService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDependencyService>();
            var density = dependencyService.Get<IBaseDensity>().Get();

            // On tablets PageType is set to Detail before DpHeightRate is read below.
            if (Device.Idiom.Equals (TargetIdiom.Tablet)) {
				density.PageType = PageType.Detail; 
            }

            // Both sides use DpHeightRate, so the icon stays square; a rate of 1.5 gives 144 by
            // 144. No image is set here; it appears only after a change callback runs.
            this.button = new ImageButton
            {
                ImageHeightRequest = 96 * density.DpHeightRate,
                ImageWidthRequest = 96 * density.DpHeightRate,
            };
            button.Clicked += (s, e) =>
            {
                // Next gets the mode as well as the current louver; assigning its result raises
                // OnLouverChanged, which redraws the icon.
                this.Louver = LouverExtensions.Next(this.Louver, this.Mode);
            };
            this.Content = button;
        }

        /// <summary>
        /// 画像を読み込む。
        /// </summary>
        /// <param name="path">パス。</param>
        /// <returns>キャッシュ済みの画像。</returns>
        static FileImageSource LoadImage(string path)
        {
            FileImageSource image;
            // Each path is loaded once, and after that the same FileImageSource goes to every
            // LouverSwitch. The cache is static, and nothing in this class removes entries.
            if (!imageCache.TryGetValue(path, out image))
            {
                image = (FileImageSource)ImageSource.FromFile(path);
                imageCache.Add (path, image);
            }
            return image;
        }

        /// <summary>
        /// ビューに、指定したルーバーの画像を設定する。
        /// </summary>
        /// <param name="view">ビュー。</param>
        private static void SetLouverImage(LouverSwitch view, Louver louver, RunMode mode)
        {
            // The file name from GetImagePath goes through ImageProvider.GetPath, and that result
            // is the cache key.
            var path = ImageProvider.GetPath(GetImagePath(louver, mode));
            view.button.Image = LoadImage (path);
        }

        /// <summary>
        /// 画像のパスを取得する。
        /// </summary>
        /// <param name="louver">ルーバー。</param>
        /// <param name="mode">運転モード。</param>
        /// <returns></returns>
        private static string GetImagePath(Louver louver, RunMode mode)
        {
            // Auto modes and NoUse get an "Auto_" prefix, so the auto variant of the same icon is
            // used, e.g. Swing in NoUse gives "Auto_Fl5A_ic.png".
            var autoPath = (mode.IsAuto() || mode == RunMode.NoUse) ? "Auto_" : "";

            // Only Cool and Dry pick the 3-series and soft icons; every other mode gets the
            // 5-series.
            var isCoolOrDry = mode == RunMode.Cool || mode == RunMode.Dry;
            var imagePath = "";
            switch (louver)
            {
                case Louver.Swing:
                    imagePath = isCoolOrDry ? "Fl3A_ic.png" : "Fl5A_ic.png";
                    break;

                case Louver.Stop:
                    // ストップは、冷房・除湿のときソフト吹きになる。
                    imagePath = isCoolOrDry ? "FlStop_Soft_ic.png" : "FlStop_ic.png";
                    break;

                case Louver.F1:
                    imagePath = isCoolOrDry ? "Fl31_ic.png" : "Fl51_ic.png"; 
                    break;

                // F2 in NoUse gives Auto_Fl52_ic.png, with the prefix coming from the autoPath
                // step above.
                case Louver.F2:
                    imagePath = isCoolOrDry ? "Fl32_ic.png" : "Fl52_ic.png"; 
                    break;

                case Louver.F3:
                    imagePath = isCoolOrDry ? "Fl33_ic.png" : "Fl53_ic.png"; 
                    break;

                case Louver.F4:
                    // In Cool or Dry, F4 shows the same soft-airflow stop icon as Stop.
                    imagePath = isCoolOrDry ? "FlStop_Soft_ic.png" : "Fl54_ic.png";
                    break;

                // F4 and F5 both use the soft stop icon in Cool or Dry, so Stop, F4 and F5 look
                // alike there.
                case Louver.F5:
                    imagePath = isCoolOrDry ? "FlStop_Soft_ic.png" : "Fl55_ic.png"; 
                    break;
			
                default:
                    // A louver value not listed here gives an empty name, so the result is just
                    // the prefix, either empty or Auto_.
                    imagePath = ""; 
                    break;
            }
            return autoPath + imagePath;
        }
    }
}
