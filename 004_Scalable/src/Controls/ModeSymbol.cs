/*
 * Draws one run-mode choice as an image radio button whose checked and unchecked pictures depend
 * on Mode and on the IsAuto and IsNone flags. Each bindable property callback either passes a
 * value to the inner button or redraws it. SetModeImage builds both file names through
 * GetImagePath, while SetNoUseImage puts one neutral picture in both slots while IsNone is true.
 * Images come from a static cache keyed by path, and the inner button's Checked and Unchecked
 * events are raised again as this control's own events.
 */
using System.Collections.Generic;
using Prism.Services;
using Scalable.Drivers;
using Scalable.Providers;
using Xamarin.Forms;
using System.Linq;
using System;

namespace Scalable.Controls
{
    /// <summary>
    /// モードシンボル。
    /// </summary>
    public class ModeSymbol : ContentView
	{
		/// <summary>
		/// イメージキャッシュ。
		/// </summary>
		private static Dictionary<string, FileImageSource> imageCache = new Dictionary<string, FileImageSource>();

        /// <summary>
        /// Built in InitializeLayout; every change callback writes its images or IsChecked, so it
        /// must exist before any property is set.
        /// </summary>
        private RadioButton imageRadioButton;

        /// <summary>
        /// 運転モードプロパティ。
        /// </summary>
        public static readonly BindableProperty ModeProperty =
			BindableProperty.Create(
				propertyName: nameof(Mode),
				returnType: typeof(RunMode),
				declaringType: typeof(ModeSymbol),
				defaultValue: RunMode.NoUse,
				defaultBindingMode: BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) => OnModeChanged(bindable, (RunMode)oldValue, (RunMode)newValue));

		/// <summary>
		/// ラジオボタンが選択されているかどうかのプロパティ。
		/// </summary>
		public static readonly BindableProperty IsCheckedProperty =
			BindableProperty.Create(
				propertyName: "IsCheckedProperty",
				returnType: typeof(bool),
				declaringType: typeof(ModeSymbol),
				defaultValue: false,
				defaultBindingMode: BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) => OnCheckedChanged(bindable, (bool)oldValue, (bool)newValue));

		/// <summary>
		/// モードがAutoかどうかのプロパティ。
		/// </summary>
		public static readonly BindableProperty IsAutoProperty =
			BindableProperty.Create(
				propertyName: nameof(IsAuto),
				returnType: typeof(bool),
				declaringType: typeof(ModeSymbol),
				defaultValue: false,
				defaultBindingMode: BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) => OnAutoChanged(bindable, (bool)oldValue, (bool)newValue));

        /// <summary>
        /// モードが未選択かどうかのプロパティ。
        /// </summary>
        public static readonly BindableProperty IsNoneProperty =
            BindableProperty.Create(
                propertyName: nameof(IsNone),
                returnType: typeof(bool),
                declaringType: typeof(ModeSymbol),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => OnNoneChanged(bindable, (bool)oldValue, (bool)newValue));

        /// <summary>
        /// 冷房（ソフト）どうかのプロパティ。
        /// </summary>
        public static readonly BindableProperty SoftCoolProperty =
            BindableProperty.Create(
                propertyName: nameof(SoftCool),
                returnType: typeof(bool),
                declaringType: typeof(ModeSymbol),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => OnSoftCoolChanged(bindable, (bool)oldValue, (bool)newValue));

		/// <summary>
		/// 選択したイベント。
		/// </summary>
		public event EventHandler Checked = delegate{};

		/// <summary>
		/// 選択解除したイベント。
		/// </summary>
		public event EventHandler Unchecked = delegate{};

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ModeSymbol()
		{
			// Must come first: object initializers and bindings apply only after the constructor,
			// and their callbacks use imageRadioButton.
			InitializeLayout();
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
		/// 運転モードが変更されたら、イメージを設定する。
		/// </summary>
		private static void OnModeChanged(BindableObject bindable, RunMode oldValue, RunMode newValue)
		{
			var symbol = (ModeSymbol)bindable;
			// Redraws with the regular mode images even when IsNone is true, which replaces any
			// unused images already shown.
			SetModeImage(symbol, newValue);
		}

        /// <summary>
        /// モードの名前。
        /// </summary>
        public string ModeName { get; set; }

        /// <summary>
        /// 選択中。
        /// </summary>
        public bool IsChecked
        {
            // IsChecked is registered under the name IsCheckedProperty, so PropertyChanged events
            // for it carry that name rather than IsChecked.
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// 選択状態が変更されたら、イメージを設定する。
        /// </summary>
        private static void OnCheckedChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var symbol = (ModeSymbol)bindable;
            // Only the inner button's checked state changes here; the pictures for both states
            // were already loaded by SetModeImage or SetNoUseImage.
            symbol.imageRadioButton.IsChecked = newValue;
        }

        /// <summary>
        /// Autoかどうか
        /// </summary>
        public bool IsAuto
        {
            get { return (bool)GetValue(IsAutoProperty); }
            set { SetValue(IsAutoProperty, value); }
        }

        /// <summary>
        /// Auto状態が変更されたら、イメージを設定する
        /// </summary>
        private static void OnAutoChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var symbol = (ModeSymbol)bindable;
            // While IsNone is true this redraw is skipped, so the unused pictures set by
            // OnNoneChanged stay in place.
            if (!symbol.IsNone)
            {
                SetModeImage(symbol, symbol.Mode);
            }
        }

        /// <summary>
        /// モードが未選択かどうか
        /// </summary>
        public bool IsNone
        {
            get { return (bool)GetValue(IsNoneProperty); }
            set { SetValue(IsNoneProperty, value); }
        }

        /// <summary>
        /// モードが未選択iイメージを設定する。
        /// </summary>
        private static void OnNoneChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var symbol = (ModeSymbol)bindable;
            // Entering NoUse sets the unused images; leaving it restores the mode images.
            if (symbol.IsNone)
            {
                SetNoUseImage(symbol, symbol.Mode);
            }
            else
            {
                // The redraw uses the current Mode and IsAuto, which may have changed while
                // redraws were being skipped.
                SetModeImage(symbol, symbol.Mode);
            }
        }

        /// <summary>
        /// 冷房（ソフト）どうか
        /// </summary>
        public bool SoftCool
        {
            get { return (bool)GetValue(SoftCoolProperty); }
            set { SetValue(SoftCoolProperty, value); }
        }

        /// <summary>
        /// 冷房（ソフト）の状態が変更されたら、冷房のイメージを設定する。
        /// </summary>
        private static void OnSoftCoolChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var symbol = (ModeSymbol)bindable;

            // Only a Cool symbol is redrawn; GetImagePath reads Mode, the checked flag and IsAuto,
            // so the new paths come from those values.
            if (symbol.Mode.Equals(RunMode.Cool))
            {
                SetModeImage(symbol, symbol.Mode);
            }
        }

		/// <summary>
		/// 選択した時のイベントを起こす。
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnChecked(EventArgs e)
		{
			// Checked and Unchecked start as empty delegates, so these calls need no null check
			// even when nothing is subscribed.
			Checked(this, e);
		}

		/// <summary>
		/// 選択を解除したときのイベントを起こす。
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnUnchecked(EventArgs e)
		{
			Unchecked(this, e);
		}

        /// <summary>
        /// レイアウトを初期化する。
        /// </summary>
        void InitializeLayout()
        {
            var dependencyService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDependencyService>();
            var density = dependencyService.Get<IBaseDensity>().Get();

            // On tablets PageType is set to Detail before the rates are read.
            if (Device.Idiom.Equals(TargetIdiom.Tablet))
            {
                density.PageType = PageType.Detail;
            }
            // The smaller rate keeps the square icon inside both directions: a height rate of 1.5
            // and a width rate of 1.2 give 1.2, so 72 by 72.
            var densityRate = Math.Min(density.DpHeightRate, density.DpWidthRate);
            this.imageRadioButton = new RadioButton
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ImageHeightRequest = 60 * densityRate,
                ImageWidthRequest = 60 * densityRate,
            };

            // Raised again through the virtual OnChecked and OnUnchecked, so a subclass can hook
            // in there; ModeGroup listens to Checked to change its selection.
            this.imageRadioButton.Checked += (s, e) =>
            {
                this.OnChecked(e);
            };
            this.imageRadioButton.Unchecked += (s, e) =>
            {
                this.OnUnchecked(e);
            };

            // A single star-sized row with no padding or spacing lets the button take the symbol's
            // full height.
            var grid = new Grid
            {
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			grid.Children.Add(this.imageRadioButton, 0, 0);

            this.Content = grid;
        }

        /// <summary>
        /// 画像のパス
        /// </summary>
        /// <param name="mode">運転モード。</param>
        /// <param name="isAuto">Autoかどうか</param>
        private static string GetImagePath(RunMode mode, bool isChecked, bool isAuto)
		{
			// NoUse has no image; callers turn the empty path into a null image.
			if (mode == RunMode.NoUse)
			{
				return "";
			}
            // モードによって２種類の画像を使用する。
            var imageMode = mode == RunMode.Auto ? RunMode.Auto_Cool : mode;

            var pathFormat = "";
            // Worked cases for Heat: checked gives Detail_Heat_ic.png, or Detail_HeatDark_ic.png
            // when IsAuto. Unchecked gives Detail_HeatOff_ic.png, or Detail_Heat_ic.png when
            // IsAuto. So in the auto style the unchecked picture is the plain checked one.
            if (isChecked)
            {
                pathFormat = isAuto ? "Detail_{0}Dark_ic.png" : "Detail_{0}_ic.png";
            }
            else
            {
                pathFormat = isAuto ? "Detail_{0}_ic.png" : "Detail_{0}Off_ic.png";
            }
            // The enum member name fills the slot, so Auto and Auto_Cool both give names such as
            // Detail_Auto_Cool_ic.png.
            return String.Format(pathFormat, imageMode.ToString());
        }

        static FileImageSource LoadImage(string path)
        {
            FileImageSource image;
            // This static cache is separate from the one in LouverSwitch. Each path is loaded
            // once, the same FileImageSource is shared by all symbols, and nothing here removes
            // entries.
            if (!imageCache.TryGetValue(path, out image))
            {
                image = (FileImageSource)ImageSource.FromFile(path);
                imageCache.Add(path, image);
            }
            return image;
        }

        /// <summary>
        /// 運転モードに応じた画像を設定する。
        /// </summary>
        /// <param name="mode">運転モード。</param>
        private static void SetModeImage(ModeSymbol symbol, RunMode mode)
		{
            // 選択時の画像。
			var imagePath = ImageProvider.GetPath(GetImagePath(mode, true, symbol.IsAuto));
            // A null, empty or whitespace path from ImageProvider leaves the slot null instead of
            // being passed to LoadImage.
            symbol.imageRadioButton.CheckedImage = String.IsNullOrWhiteSpace(imagePath) ? null : LoadImage(imagePath);

			// 非選択時の画像。
			var unselectedImagePath = ImageProvider.GetPath(GetImagePath(mode, false, symbol.IsAuto));
            symbol.imageRadioButton.UncheckedImage = String.IsNullOrWhiteSpace(unselectedImagePath) ? null : LoadImage(unselectedImagePath);
        }

        /// <summary>
        /// 「運転モード無効」の時で選択時/非選択時の画像を設定する。
        /// </summary>
        /// <param name="mode">運転モード。</param>
        private static void SetNoUseImage(ModeSymbol symbol, RunMode mode)
        {
            //  Auto でも、暖冷自動画像の背景のみを使用する。
            var imageMode = mode == RunMode.Auto ? RunMode.Auto_Cool : mode;

            // Always the plain Detail_{0}_ic.png name, with no empty-path check; a NoUse symbol
            // asks for Detail_NoUse_ic.png.
            var pathFormat = "Detail_{0}_ic.png";
            var path = String.Format(pathFormat, imageMode.ToString());
            var imagePath = ImageProvider.GetPath(path);

            // The same picture goes in both slots, so checking or unchecking shows no change while
            // IsNone is true.
            symbol.imageRadioButton.CheckedImage = LoadImage(imagePath);
            symbol.imageRadioButton.UncheckedImage = LoadImage(imagePath);
        }

        /// <summary>
        /// モードラベルの色
        /// </summary>
        public static Color GetTextColor(RunMode mode)
        {
            // Auto modes get a grey caption (RGB 134, 135, 139) and all others white; ModeGroup
            // applies this to its label for the checked symbol.
            if (mode.IsAuto())
            {
                return Color.FromRgb(134, 135, 139);
            }
            else
            {
                return Color.White;
            }
        }
	}
}
