using System;
using System.Collections.ObjectModel;
using Prism.Services;
using Scalable.Drivers;
using Xamarin.Forms;

namespace Scalable.Controls
{
    /// <summary>
    /// モードのグループ。
    /// </summary>
    public class ModeGroup : Grid
    {
        /// <summary>
        /// モードシンボルのリスト。
        /// </summary>
        private ObservableCollection<ModeSymbol> items;

        /// <summary>
        /// 運転モードプロパティ。
        /// </summary>
        public static BindableProperty SelectedModeProperty =
            BindableProperty.Create(
                propertyName: nameof(SelectedMode),
                returnType: typeof(RunMode?),
                declaringType: typeof(ModeGroup),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => OnSelectedModeChanged(bindable, (RunMode?)oldValue, (RunMode?)newValue));

        /// <summary>
        /// ラベル。
        /// </summary>
        protected Label ModeLabel;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ModeGroup()
        {
            InitializeLayout();
        }

        /// <summary>
        /// 選択したモード。
        /// </summary>
        public RunMode SelectedMode
        {
            get { return ((RunMode?)GetValue(SelectedModeProperty)).GetValueOrDefault(); }
            set { SetValue(SelectedModeProperty, value); }
        }

        /// <summary>
        /// 選択したモードが変更されたら、モードシンボルを設定する。
        /// </summary>
        private static void OnSelectedModeChanged(BindableObject bindable, RunMode? oldValue, RunMode? newValue)
        {
            var view = (ModeGroup)bindable;

            // Auto is shown through the Auto_Cool symbol, because only Auto_Cool has a
            // symbol in the row.
            var newMode = newValue == RunMode.Auto ? RunMode.Auto_Cool : newValue;
            // モードシンボルのチェックを外してチェックを付ける。
            foreach (var item in view.items)
            {
                // For NoUse every symbol goes to the unused image; flipping IsAuto here only raises
                // the change callback, which skips the redraw while IsNone is true.
                if (newMode == RunMode.NoUse)
                {
                    item.IsNone = true;
                    item.IsAuto = !item.IsAuto;
                }
                else
                {
                    item.IsNone = false;
                    item.IsChecked = (newMode == item.Mode);
                    // Every symbol takes the auto state of the selected mode, so with an auto mode
                    // selected all icons switch to their auto variants.
                    item.IsAuto = newMode?.IsAuto() ?? false;
                    if (item.IsChecked)
                    {
                        view.ModeLabel.Text = item.ModeName;
                        view.ModeLabel.TextColor = ModeSymbol.GetTextColor(item.Mode);
                    }

                }
            }

            // Writes the value back as normalized, e.g. Auto becomes Auto_Cool. Setting
            // an equal value raises no change, so this does not recurse forever; a null value
            // becomes the enum default.
            view.SelectedMode = newMode.GetValueOrDefault();
        }

        /// <summary>
        /// レイアウトを初期化する。
        /// </summary>
        private void InitializeLayout()
		{
			// The items must exist before the first property callback, because
			// OnSelectedModeChanged goes through them.
			items = new ObservableCollection<ModeSymbol>();

			// とりあえず固定。
			var modes = new RunMode[] { RunMode.Auto_Cool, RunMode.Heat, RunMode.Cool, RunMode.Fan, RunMode.Dry };
			// Row 0 holds the mode symbols; row 1 holds the caption spanning every column.
			this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            var i = 0;

			// モードをテーブルに追加する。
			foreach (var mode in modes)
			{
				var symbol = new ModeSymbol
				{
					Mode = mode,
					ModeName = ModeToString(mode),
				};
				symbol.Checked += (s, e) =>
				{
					// A tap runs the selection logic directly, passing the symbol's mode as the
					// new value.
					OnSelectedModeChanged(this, this.SelectedMode, symbol.Mode);
				};
				this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				items.Add(symbol);
				// One equal-width column per mode, filled left to right in the order of the modes
				// array.
				Children.Add(symbol, i++, 0);
			}

			var dependencyService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDependencyService>();
            var density = dependencyService.Get<IBaseDensity>().Get();
            // Scales the default row spacing by the screen's height rate.
            this.RowSpacing *= density.DpHeightRate;

			// ラベルをテーブルの2行目に追加する。
			this.ModeLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
			};
            this.Children.Add(this.ModeLabel, 0, 1);
            // The caption spans all mode columns so it stays centred under the whole row.
            Grid.SetColumnSpan(this.ModeLabel, modes.Length);

            // 別途paddingを設定するので無効にしておく。
            this.Padding = 0.0;
			this.ColumnSpacing = 0.0;
		}

		/// <summary>
		/// 運転モードに対応する文字列に変換する。
		/// </summary>
		/// <returns>運転モードに対応する文字列。</returns>
		/// <param name="mode">運転モード。</param>
		private string ModeToString(RunMode mode)
		{
            switch (mode)
            {
                case RunMode.Heat:
					return Scalable.Resx.AppResources.PatternHeat;

                case RunMode.Cool:
					return Scalable.Resx.AppResources.PatternCool;

                case RunMode.Fan:
					return Scalable.Resx.AppResources.PatternFan;

                case RunMode.Dry:
					return Scalable.Resx.AppResources.PatternDry;

                case RunMode.Auto:
                case RunMode.Auto_Cool:
					return Scalable.Resx.AppResources.PatternAuto;

				default:
                    // Modes with no symbol, including NoUse, give an empty caption.
                    return String.Empty;
			}
        }
	}
}
