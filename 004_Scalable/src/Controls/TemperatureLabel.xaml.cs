/*
 * A custom view that displays a nullable temperature value split across three child labels: a
 * whole-number part, an optional decimal part and a unit symbol, plus two icons. Each bindable
 * property pushes its change straight onto the child views from its changed callback. Changes to
 * Value and Display both rerun UpdateTemperatureValue, which converts Value through
 * TemperatureUtility according to Display and rewrites the label texts. IsSelected, Value and
 * IsSoft together decide which of the unit label and the icons are shown, and the constructor
 * applies the initial state for properties still at their defaults.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Scalable.Utilities;

namespace Scalable.Controls {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class TemperatureLabel : ContentView {
    #region 再利用可能プロパティ

    #region 数値

    /// <summary>
    /// Null means no reading: both number texts are cleared and the unit label is hidden.
    /// </summary>
    public int? Value {
      get { return (int?) GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }
    public static BindableProperty ValueProperty = BindableProperty.Create(
      nameof(Value),
      typeof(int?),
      typeof(TemperatureLabel),
      propertyChanged: (bindable, oldValue, newValue) => {
        var label = bindable as TemperatureLabel;
        UpdateTemperatureValue(label);
      }
    );

    #endregion

    #region 変数

    #region フォント株

    public Color TextColor {
      get { return (Color) GetValue(TextColorProperty); }
      set { SetValue(TextColorProperty, value); }
    }
    /// <summary>
    /// Applies one color to all three child labels, so they cannot be colored separately through
    /// this property.
    /// </summary>
    public static BindableProperty TextColorProperty = BindableProperty.Create(
      nameof(TextColor),
      typeof(Color),
      typeof(TemperatureLabel),
      Color.Black,
      propertyChanged: (bindable, oldValue, newValue) => {
        var label = bindable as TemperatureLabel;
        var color = (Color) newValue;
        label.IntegerLabel.TextColor = color;
        label.DecimalLabel.TextColor = color;
        label.UnitLabel.TextColor = color;
      }
    );

    public string FontFamily {
      get { return (string) GetValue(FontFamilyProperty); }
      set { SetValue(FontFamilyProperty, value); }
    }
    /// <summary>
    /// A null or whitespace value is ignored, so clearing this property leaves the child labels on
    /// the last font family that was set.
    /// </summary>
    public static BindableProperty FontFamilyProperty = BindableProperty.Create(
      nameof(FontFamily),
      typeof(string),
      typeof(TemperatureLabel),
      propertyChanged: (bindable, oldValue, newValue) => {
        var fontFamily = newValue as string;
        if (string.IsNullOrWhiteSpace(fontFamily)) return;
        var label = bindable as TemperatureLabel;
        label.IntegerLabel.FontFamily = fontFamily;
        label.DecimalLabel.FontFamily = fontFamily;
        label.UnitLabel.FontFamily = fontFamily;
      }
    );

    public double IntegerFontSize {
      get { return (double) GetValue(IntegerFontSizeProperty); }
      set { SetValue(IntegerFontSizeProperty, value); }
    }
    /// <summary>
    /// The whole-number part is drawn largest (66), the decimal part at 36 and the unit at 18. Each
    /// size reaches its child label only when the property is changed.
    /// </summary>
    public static BindableProperty IntegerFontSizeProperty = BindableProperty.Create(
      nameof(IntegerFontSize),
      typeof(double),
      typeof(TemperatureLabel),
      66.0,
      propertyChanged: (bindable, oldValue, newValue) => {
        var label = bindable as TemperatureLabel;
        label.IntegerLabel.FontSize = (double) newValue;
      }
    );

    public double DecimalFontSize {
      get { return (double) GetValue(DecimalFontSizeProperty); }
      set { SetValue(DecimalFontSizeProperty, value); }
    }
    public static BindableProperty DecimalFontSizeProperty = BindableProperty.Create(
      nameof(DecimalFontSize),
      typeof(double),
      typeof(TemperatureLabel),
      36.0,
      propertyChanged: (bindable, oldValue, newValue) => {
        var label = bindable as TemperatureLabel;
        label.DecimalLabel.FontSize = (double) newValue;
      }
    );

    public double UnitFontSize {
      get { return (double) GetValue(UnitFontSizeProperty); }
      set { SetValue(UnitFontSizeProperty, value); }
    }
    public static BindableProperty UnitFontSizeProperty = BindableProperty.Create(
      nameof(UnitFontSize),
      typeof(double),
      typeof(TemperatureLabel),
      18.0,
      propertyChanged: (bindable, oldValue, newValue) => {
        var label = bindable as TemperatureLabel;
        label.UnitLabel.FontSize = (double) newValue;
      }
    );

    #endregion

    #region 制御

    public TemperatureDisplay Display {
      get { return (TemperatureDisplay) GetValue(DisplayProperty); }
      set { SetValue(DisplayProperty, value); }
    }
    /// <summary>
    /// A display change affects three things: whether the ".5" part is shown, which unit symbol is
    /// used, and which conversion produces the number. The callback updates all three together.
    /// </summary>
    public static BindableProperty DisplayProperty = BindableProperty.Create(
      nameof(Display),
      typeof(TemperatureDisplay),
      typeof(TemperatureLabel),
      TemperatureDisplay.CelciusOne,
      propertyChanged: (bindable, oldValue, newValue) => {
        var label = bindable as TemperatureLabel;
        label.DecimalLabel.IsVisible = ((TemperatureDisplay) newValue).IsPitchPointFive();
        label.UnitLabel.Text = ((TemperatureDisplay) newValue).IsCelcius() ? "°" : "°F";
        UpdateTemperatureValue(label);
      }
    );

    public bool IsSelected {
      get { return (bool) GetValue(IsSelectedProperty); }
      set { SetValue(IsSelectedProperty, value); }
    }
    /// <summary>
    /// The unit label and dual icon appear only when the label is selected and has a value. The
    /// soft icon also needs IsSoft, so setting Value or IsSoft alone does not show them.
    /// </summary>
    public static BindableProperty IsSelectedProperty = BindableProperty.Create(
      nameof(IsSelected),
      typeof(bool),
      typeof(TemperatureLabel),
      false,
      propertyChanged: (bindable, oldValue, newValue) => {
        var label = bindable as TemperatureLabel;
        label.UnitLabel.IsVisible = (bool) newValue && label.Value.HasValue;
        label.DualIcon.IsVisible = (bool) newValue && label.Value.HasValue;
        label.SoftIcon.IsVisible = (bool) newValue && label.Value.HasValue && label.IsSoft;
      }
    );

    #endregion

    #region デュアルアイコン

    public string DualIconSource {
      get { return (string)GetValue(DualIconSourceProperty); }
      set { SetValue(DualIconSourceProperty, value); }
    }

    public static readonly BindableProperty DualIconSourceProperty =
      BindableProperty.Create(
          nameof(DualIconSource),
          typeof(string),
          typeof(TemperatureLabel),
          string.Empty,
          propertyChanged: (bindable, oldValue, newValue) => {
            OnDualIconSourceChanged(bindable, (string)oldValue, (string)newValue);
          });

    /// <summary>
    /// Shows the dual icon whenever a non-null source is set, even if the label is not selected.
    /// Whichever of this callback and the IsSelected callback runs last decides the icon's
    /// visibility.
    /// </summary>
    private static void OnDualIconSourceChanged(BindableObject bindable, string oldValue, string newValue) {
      TemperatureLabel label = (TemperatureLabel)bindable;
      label.DualIcon.Source = FileImageSource.FromFile(newValue);
      label.DualIcon.IsVisible = newValue != null;
    }

    #endregion

    #region ソフトアイコン

    public string SoftIconSource {
      get { return (string)GetValue(SoftIconSourceProperty); }
      set { SetValue(SoftIconSourceProperty, value); }
    }

    public static readonly BindableProperty SoftIconSourceProperty =
      BindableProperty.Create(
        nameof(SoftIconSource),
        typeof(string),
        typeof(TemperatureLabel),
        string.Empty,
        propertyChanged: (bindable, oldValue, newValue) => {
          OnSoftIconSourceChanged(bindable, (string)oldValue, (string)newValue);
        });

    /// <summary>
    /// Only swaps the image; visibility is left to IsSelected and IsSoft.
    /// </summary>
    private static void OnSoftIconSourceChanged(BindableObject bindable, string oldValue, string newValue) {
      TemperatureLabel label = (TemperatureLabel)bindable;
      label.SoftIcon.Source = FileImageSource.FromFile(newValue);
    }

    public bool IsSoft {
      get { return (bool)GetValue(IsSoftProperty); }
      set { SetValue(IsSoftProperty, value); }
    }

    public static readonly BindableProperty IsSoftProperty =
      BindableProperty.Create(
          nameof(IsSoft),
          typeof(bool),
          typeof(TemperatureLabel),
          false,
          propertyChanged: (bindable, oldValue, newValue) => {
            OnSoftChanged(bindable, (bool)oldValue, (bool)newValue);
          });

    private static void OnSoftChanged(BindableObject bindable, bool oldValue, bool newValue) {
      TemperatureLabel label = (TemperatureLabel)bindable;
      // Re-evaluated when IsSoft changes; toggling IsSelected applies its own rule to this icon,
      // which also consults IsSoft.
      label.SoftIcon.IsVisible = label.IsSelected == true && newValue == true;
    }
    #endregion

    #endregion

    #endregion

    #region コンストラクタ

    /// <summary>
    /// Bindable property callbacks do not run for default values, so the initial state is set here
    /// by hand. With the defaults, the decimal part follows CelciusOne, the unit text follows its
    /// unit, and the unit label starts hidden because Value is null.
    /// </summary>
    public TemperatureLabel() {
      InitializeComponent();

      DecimalLabel.IsVisible = Display.IsPitchPointFive();
      UnitLabel.IsVisible = Value.HasValue && IsSelected;
      UnitLabel.Text = Display.IsCelcius() ? "°" : "°F";
    }

    #endregion

    #region パブリックメソッド

    /// <summary>
    /// Compares against X, Y, Width and Height, which are this view's bounds in its parent's
    /// coordinates, so the point must be in that same space. Edges are inclusive: with X = 10 and
    /// Width = 50, any positionX from 10 to 60 matches.
    /// </summary>
    public bool ContainsPosition(double positionX, double positionY) {
      return (X <= positionX && positionX <= X + Width) &&
        (Y <= positionY && positionY <= Y + Height); 
    }

    #endregion

    #region プライベートメソッド

    /// <summary>
    /// Math.Truncate rounds toward zero, so 23.5 splits into "23" and ".5", and -3.5 splits into
    /// "-3" and ".5". For -0.5 the integer part is 0, which would lose the sign, so "-" is prefixed
    /// explicitly. This method updates the unit label from IsSelected but does not touch the icons.
    /// </summary>
    private static void UpdateTemperatureValue(TemperatureLabel label) {
      if (label.Value.HasValue) {
        var temperature = ConvertToTemperature(label);
        var integer = Math.Truncate(temperature);
        var fraction = temperature - integer;
        label.IntegerLabel.Text = (temperature < 0 && integer == 0 ? "-" : "") + integer.ToString();
        // "#.0" leaves no digit before the point, so a fraction of 0.5 shows as ".5"; a zero
        // fraction shows as ".0". A negative temperature gives a negative fraction; its absolute
        // value is shown, so the minus sign appears only on the integer part, as "-0" for -0.5.
        label.DecimalLabel.Text = Math.Abs(fraction).ToString("#.0");
        // Reapplies the selection rule because the unit label may have been hidden while Value was
        // null.
        label.UnitLabel.IsVisible = label.IsSelected;
      } else {
        label.IntegerLabel.Text = "";
        label.DecimalLabel.Text = "";
        label.UnitLabel.IsVisible = false;
      }
    }

    /// <summary>
    /// Callers must check Value.HasValue first, because Value.Value would throw on null. A Display
    /// that is neither Celsius nor Fahrenheit throws InvalidOperationException, and this propagates
    /// out of the Value or Display setter that triggered it.
    /// </summary>
    private static decimal ConvertToTemperature(TemperatureLabel label) {
      if (label.Display.IsCelcius()) {
        return TemperatureUtility.ToCelsius(label.Value.Value);
      } else if (label.Display.IsFahrenheit()) {
        return TemperatureUtility.ToFahrenheit(label.Value.Value);
      } else {
        throw new InvalidOperationException("対応していない温度単位です。");
      }
    }

    #endregion
  }
}
