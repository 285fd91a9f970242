/*
 * Shows a vertical picker of three temperatures: the selected value in the middle, with its
 * neighbours from the list of selectable temperatures above and below, separated by two images.
 * Minimum, Maximum and Display build that list through TemperatureUtility and store it in
 * itemsSource. SelectedValue then picks the middle entry, and UpdateTemperatureLabel fills all
 * three labels from it. Taps and vertical drags arrive through the public OnTouchBegan and OnDrag
 * methods and move SelectedValue one entry at a time, which in turn refreshes the labels. Mode,
 * Soft and IsAutoCool drive text colour and the soft icon, and two templates can swap in
 * replacement labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Prism.Services;
using Scalable.Utilities;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class TemperatureListView : ContentView
    {
        /// <summary>
        /// Ordered list of selectable temperatures built by CreateSource and read by index in
        /// UpdateTemperatureLabel. It stays null until a range property changes while Minimum &lt;=
        /// Maximum.
        /// </summary>
        private int[] itemsSource;

        /// <summary>
        /// あらかじめ温度の範囲が指定されていないかのフラグ
        /// 外部から温度範囲が設定されていない場合の動作を定めるために仕様する。
        /// </summary>
        private bool unDetermined;

        /// <summary>
        /// Holds, top to bottom, upperLabel, a separator, selectedLabel, a separator and
        /// lowerLabel. The template handlers replace a label at its current position in this list.
        /// </summary>
        private StackLayout baseLayout;
        private TemperatureLabel upperLabel;
        private TemperatureLabel lowerLabel;
        private TemperatureLabel selectedLabel;

        public static readonly BindableProperty ModeProperty = BindableProperty.Create(nameof(Mode), typeof(RunMode), typeof(TemperatureListView), default(RunMode), BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnModeChanged(bindable, (RunMode)oldValue, (RunMode)newValue));

        public RunMode Mode
        {
            get { return (RunMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// The soft icon is shown only when Soft is set and the mode is Auto with IsAutoCool,
        /// Dry or Cool.
        /// </summary>
        private static void OnModeChanged(BindableObject bindable, RunMode oldValue, RunMode newValue)
        {
            var self = (TemperatureListView)bindable;
            SetTextColor(self.upperLabel, newValue);
            SetTextColor(self.lowerLabel, newValue);
            SetTextColor(self.selectedLabel, newValue);
            // The icon path depends only on whether the mode counts as auto, and it is set even
            // when IsSoft ends up false.
            self.selectedLabel.SoftIconSource = newValue.IsAuto() ? "Auto_SoftCool_option_ic.png" : "SoftCool_option_ic.png";
            self.selectedLabel.IsSoft = self.Soft && (newValue == RunMode.Auto && self.IsAutoCool || newValue == RunMode.Dry || newValue == RunMode.Cool);
            self.UpdateTemperatureLabel();
        }

        public static readonly BindableProperty SoftProperty = BindableProperty.Create(nameof(Soft), typeof(bool), typeof(TemperatureListView), default(bool), BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnSoftChanged(bindable, (bool)oldValue, (bool)newValue));

        public bool Soft
        {
            get { return (bool)GetValue(SoftProperty); }
            set { SetValue(SoftProperty, value); }
        }

        private static void OnSoftChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var self = (TemperatureListView)bindable;
            // Only the selected label can show the soft state; the upper and lower labels are
            // cleared on every change.
            self.upperLabel.IsSoft = false;
            self.selectedLabel.SoftIconSource = self.Mode.IsAuto() ? "Auto_SoftCool_option_ic.png" : "SoftCool_option_ic.png";
            self.selectedLabel.IsSoft = newValue && (self.Mode == RunMode.Auto && self.IsAutoCool || self.Mode == RunMode.Dry || self.Mode == RunMode.Cool);
            self.lowerLabel.IsSoft = false;
        }

        public static readonly BindableProperty IsAutoCoolProperty = BindableProperty.Create(nameof(IsAutoCool), typeof(bool), typeof(TemperatureListView), default(bool), BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnAutoCoolChanged(bindable, (bool)oldValue, (bool)newValue));

        public bool IsAutoCool
        {
            get { return (bool)GetValue(IsAutoCoolProperty); }
            set { SetValue(IsAutoCoolProperty, value); }
        }

        private static void OnAutoCoolChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var self = (TemperatureListView)bindable;
            self.upperLabel.IsSoft = false;
            self.selectedLabel.SoftIconSource = self.Mode.IsAuto() ? "Auto_SoftCool_option_ic.png" : "SoftCool_option_ic.png";
            // Here IsSoft follows IsAutoCool and Soft alone, without consulting Mode.
            self.selectedLabel.IsSoft = newValue && self.Soft;
            self.lowerLabel.IsSoft = false;
        }

        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(nameof(IconSource), typeof(string), typeof(TemperatureListView), "", BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnIconSourceChanged(bindable, (string)oldValue, (string)newValue));

        public string IconSource
        {
            get { return (string)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        private static void OnIconSourceChanged(BindableObject bindable, string oldValue, string newValue)
        {
            var self = (TemperatureListView)bindable;
            // The same value is copied onto any label created from SelectedTemperatureTemplate, so
            // it carries over a template swap.
            self.selectedLabel.DualIconSource = newValue;
        }

        /// <summary>
        /// Minimum, Maximum and Display all share OnTemperatureRangeChanged. Callbacks fire only
        /// when a value actually changes, so if the defaults 0 and 100 and the default Display are
        /// never changed, the list is never built.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(int), typeof(TemperatureListView), 0, BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnTemperatureRangeChanged(bindable));

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(int), typeof(TemperatureListView), 100, BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnTemperatureRangeChanged(bindable));

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly BindableProperty DisplayProperty = BindableProperty.Create(nameof(Display), typeof(TemperatureDisplay), typeof(TemperatureListView), default(TemperatureDisplay), BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnTemperatureRangeChanged(bindable));

        public TemperatureDisplay Display
        {
            get { return (TemperatureDisplay)GetValue(DisplayProperty); }
            set { SetValue(DisplayProperty, value); }
        }

        public static BindableProperty UpperLowerTemperatureTemplateProperty = BindableProperty.Create(nameof(UpperLowerTemperatureTemplate), typeof(DataTemplate), typeof(TemperatureListView), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var self = (TemperatureListView)bindable;
            if (!(newValue is DataTemplate template))
            {
                return;
            }
            // CreateContent is called once per label, so upper and lower get separate instances.
            // Each new label keeps the old label's value and the current rotation (mirrored for
            // the lower one) and takes the old label's slot in baseLayout.
            if (template.CreateContent() is TemperatureLabel label)
            {
                var index = self.baseLayout.Children.IndexOf(self.upperLabel);
                label.Value = self.upperLabel.Value;
                label.RotationX = self.UpperLowerRotation;
                // Assigning the field as well means later value updates, touches and rotation
                // changes go to the new label.
                self.baseLayout.Children[index] = self.upperLabel = label;
            }
            if (template.CreateContent() is TemperatureLabel label2)
            {
                var index2 = self.baseLayout.Children.IndexOf(self.lowerLabel);
                label2.Value = self.lowerLabel.Value;
                label2.RotationX = -self.UpperLowerRotation;
                self.baseLayout.Children[index2] = self.lowerLabel = label2;
            }
        });

        public DataTemplate UpperLowerTemperatureTemplate
        {
            get { return (DataTemplate)GetValue(UpperLowerTemperatureTemplateProperty); }
            set { SetValue(UpperLowerTemperatureTemplateProperty, value); }
        }

        public static readonly BindableProperty UpperLowerRotationProperty = BindableProperty.Create(nameof(UpperLowerRotation), typeof(double), typeof(TemperatureListView), 20.0d, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var self = (TemperatureListView)bindable;
            var newRotation = (double)newValue;
            // The upper label tilts by the rotation around the X axis and the lower label by its
            // negative; the default 20 gives 20 and -20 degrees.
            self.upperLabel.RotationX = newRotation;
            self.lowerLabel.RotationX = -newRotation;
        });

        public double UpperLowerRotation
        {
            get { return (double)GetValue(UpperLowerRotationProperty); }
            set { SetValue(UpperLowerRotationProperty, value); }
        }

        public static BindableProperty SelectedTemperatureTemplateProperty = BindableProperty.Create(nameof(SelectedTemperatureTemplate), typeof(DataTemplate), typeof(TemperatureListView), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var self = (TemperatureListView)bindable;
            if (!(newValue is DataTemplate template))
            {
                return;
            }
            if (!(template.CreateContent() is TemperatureLabel label))
            {
                return;
            }
            // The value and dual icon are carried into the new selected label, which replaces the
            // old one in the same slot of baseLayout.
            var index = self.baseLayout.Children.IndexOf(self.selectedLabel);
            label.Value = self.selectedLabel.Value;
            label.DualIconSource = self.IconSource;
            self.baseLayout.Children[index] = self.selectedLabel = label;
        });

        public DataTemplate SelectedTemperatureTemplate
        {
            get { return (DataTemplate)GetValue(SelectedTemperatureTemplateProperty); }
            set { SetValue(SelectedTemperatureTemplateProperty, value); }
        }

        /// <summary>
        /// Two-way, so values set by taps and drags flow back to the binding source. Each change
        /// refreshes all three labels.
        /// </summary>
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(int?), typeof(TemperatureListView), 0, BindingMode.TwoWay, null, (bindable, oldValue, newValue) => ((TemperatureListView)bindable).UpdateTemperatureLabel());

        public int? SelectedValue
        {
            get { return (int?)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        private void InitializeLayout()
        {
            this.baseLayout = new StackLayout() { Orientation = StackOrientation.Vertical, BackgroundColor = Color.Transparent };
            this.upperLabel = new TemperatureLabel()
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                RotationX = this.UpperLowerRotation
            };
            this.lowerLabel = new TemperatureLabel()
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                RotationX = -this.UpperLowerRotation
            };
            this.selectedLabel = new TemperatureLabel()
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
            };
            // Two separate Image instances are needed because one view cannot be a child in two
            // places.
            var sep1 = new Image
            {
                Source = "Auto_TemparatureSeparator_bg.png",
            };
            var sep2 = new Image
            {
                Source = "Auto_TemparatureSeparator_bg.png",
            };
            this.baseLayout.Children.Add(this.upperLabel);
            this.baseLayout.Children.Add(sep1);
            this.baseLayout.Children.Add(this.selectedLabel);
            this.baseLayout.Children.Add(sep2);
            this.baseLayout.Children.Add(this.lowerLabel);

            // The density service comes from the container. On tablets, the result's PageType is
            // set to Detail before its DpHeightRate scales the default stack spacing.
            var densityService = ServiceLocator.Current.GetInstance<IDependencyService>();
            var densityResult = densityService.Get<IBaseDensity>().Get();
            if (Device.Idiom.Equals(TargetIdiom.Tablet))
            {
                densityResult.PageType = PageType.Detail;
            }

            this.baseLayout.Spacing = this.baseLayout.Spacing * densityResult.DpHeightRate;

            var newRoot = new RelativeLayout();
            newRoot.Children.Add(this.baseLayout,
                Constraint.RelativeToParent(_ => 0),
                Constraint.RelativeToParent(_ => 0)
            );

            // This transparent BoxView is added after baseLayout at the same origin, so it is
            // stacked above the labels.
            var combined = new BoxView { BackgroundColor = Color.Transparent };

            newRoot.Children.Add(
                combined,
                Constraint.RelativeToParent(_ => 0), //X
                Constraint.RelativeToParent(_ => 0)  //y
            );

            this.Content = newRoot;
        }

        public TemperatureListView()
        {
            // Starts undetermined, so UpdateTemperatureLabel does nothing until a valid range has
            // produced itemsSource.
            this.unDetermined = true;
            this.InitializeLayout();
        }

        private static void OnTemperatureRangeChanged(BindableObject bindable)
        {
            var self = (TemperatureListView)bindable;
            // With Minimum above Maximum, the old itemsSource is kept but marked undetermined.
            // This leaves the labels as they were until a valid range arrives.
            if (self.Minimum <= self.Maximum)
            {
                self.itemsSource = self.CreateSource().ToArray();
                self.unDetermined = false;
                self.UpdateTemperatureLabel();
            }
            else
            {
                self.unDetermined = true;
            }
        }
        
        /// <summary>
        /// The current SelectedValue is passed in as an option along with range and unit.
        /// UpdateTemperatureLabel relies on this rebuild when the value is missing from the list.
        /// </summary>
        private IEnumerable<int> CreateSource() =>
            TemperatureUtility.GetSelectableTemperature(Option.Create(this.SelectedValue), this.Minimum, this.Maximum, this.Display);

        public void OnTouchBegan(double x, double y)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            // The two checks are independent, so a position inside both labels would step up and
            // then down.
            if (this.upperLabel.ContainsPosition(x, y))
            {
                this.UpTemperature();
            }

            if (this.lowerLabel.ContainsPosition(x, y))
            {
                this.DownTemperature();
            }
        }

        public void OnTouchEnded()
        {
        }

        public event EventHandler<DragEventArgs> Drag;

        public void OnDrag(double distanceX, double distanceY)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            // Each call moves at most one step per direction: a distance above 20 selects the
            // upper value, below -20 the lower, and anything from -20 to 20 changes nothing. Drag
            // is raised on every enabled call, with Content as sender.
            if (distanceY > 20.0d)
            {
                this.UpTemperature();
            }

            if (distanceY < -20.0d)
            {
                this.DownTemperature();
            }

            Drag?.Invoke(this.Content, new DragEventArgs(distanceX, distanceY));
        }

        /// <summary>
        /// Copies the upper label's value into SelectedValue, whose change callback then recentres
        /// the labels. At the end of the list the upper label is null and nothing happens.
        /// </summary>
        private void UpTemperature()
        {
            if (this.upperLabel.Value.HasValue)
            {
                this.SelectedValue = this.upperLabel.Value.Value;
            }
        }

        private void DownTemperature()
        {
            if (this.lowerLabel.Value.HasValue)
            {
                this.SelectedValue = this.lowerLabel.Value.Value;
            }
        }

        private void UpdateTemperatureLabel()
        {
            // A null selection clears all three labels, even before a range is known.
            if (this.SelectedValue == null)
            {
                this.selectedLabel.Value = this.upperLabel.Value = this.lowerLabel.Value = null;
                return;
            }

            if (this.unDetermined)
            {
                return;
            }

            // With Minimum 16 and Maximum 30, a SelectedValue of 31 blanks every label instead of
            // being looked up.
            if (!(this.Minimum <= this.SelectedValue && this.SelectedValue <= this.Maximum))
            {
                this.selectedLabel.Value = this.upperLabel.Value = this.lowerLabel.Value = null;
                return;
            }

            // If the value is not in the list, the list is rebuilt with the current SelectedValue.
            // That rebuild calls this method again before the lookup is repeated here.
            var index = Array.IndexOf(this.itemsSource, this.SelectedValue.Value);
            if (index < 0 || this.itemsSource.Length - 1 < index)
            {
                TemperatureListView.OnTemperatureRangeChanged(this);
                index = Array.IndexOf(this.itemsSource, this.SelectedValue.Value);
            }
            // With itemsSource {16, 17, 18} and SelectedValue 17, index is 1, giving selected 17,
            // upper 18 and lower 16. With 18 selected, the upper label becomes null.
            this.selectedLabel.Value = this.itemsSource[index];
            this.upperLabel.Value = index == this.itemsSource.Length - 1 ? (int?)null : this.itemsSource[index + 1];
            this.lowerLabel.Value = index == 0 ? (int?)null : this.itemsSource[index - 1];
        }

        private static void SetTextColor(TemperatureLabel label, RunMode mode)
        {
            // Auto modes use a fixed RGB colour; every other mode uses white.
            var color = mode.IsAuto() ? Color.FromRgb(134, 135, 139) : Color.White;
            label.TextColor = color;
        }

    }
}
