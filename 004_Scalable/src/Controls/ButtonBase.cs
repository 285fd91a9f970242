/*
 * Builds the shared body of a tappable button on a Xamarin.Forms Frame: a horizontal StackLayout
 * holding a Label and a ContentImage, with bindable properties that copy text, font and image-size
 * values onto those two children. One TapGestureRecognizer is attached to the frame and to every
 * child, and sends taps to OnViewTapped. That method raises Clicked and then runs Command with
 * CommandParameter when the command can execute. Derived classes run after this constructor, so
 * they can rearrange ContentLayout's children and override OnViewTapped. IsTimerRunning is a flag
 * that each tap sets and an 80 ms timer clears.
 */
using System;
using System.Windows.Input;
using FFImageLoading.Transformations;
using Scalable.Controls.Button;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public abstract class ButtonBase : Frame
    {
        protected StackLayout ContentLayout;
        protected Label ContentLabel;
        protected ContentImage ContentImage;

        public event EventHandler Clicked;

        /// <summary>
        /// Set by BackgroundColorTimer and cleared by its timer callback about 80 ms later, so it
        /// stays true only for a short window after a tap. It is protected internal, so derived
        /// classes and this assembly can read it.
        /// </summary>
        protected internal bool IsTimerRunning;

        public ButtonBase()
        {
            ContentLabel = new Label
            {
                Text = ""
            };
            // StartAndExpand lets the label take the free horizontal space and pushes the image,
            // which is set to End, to the right edge.
            ContentLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            ContentLabel.VerticalOptions = LayoutOptions.Center;
            ContentLabel.BackgroundColor = Color.Transparent;

            ContentImage = new ContentImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };

            // Zero spacing and padding, with a transparent background, mean the layout adds no gap
            // or fill of its own around the label and image.
            ContentLayout = new StackLayout();
            ContentLayout.Orientation = StackOrientation.Horizontal;
            ContentLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            ContentLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            ContentLayout.BackgroundColor = Color.Transparent;
            ContentLayout.Spacing = 0;
            ContentLayout.Padding = 0;
            ContentLayout.Children.Add(ContentLabel);
            ContentLayout.Children.Add(ContentImage);
            // The tap gesture setup below clears and refills the recognizers of ContentLabel,
            // ContentImage and ContentLayout, so all three must exist before it is called.
            Content = ContentLayout;

            UpdateTapGesture();

            // The frame itself draws no shadow, padding, fill or border, so only the content shows
            // until callers set these.
            HasShadow = false;
            Padding = 0;
            BackgroundColor = Color.Transparent;
            BorderColor = Color.Transparent;
        }

        #region Text

        /// <summary>
        /// Every bindable property in this class follows the same pattern: its propertyChanged
        /// lambda forwards to a static handler, and that handler copies the new value onto
        /// ContentLabel or ContentImage. The handler returns early when the bindable object is not
        /// a ButtonBase. Xamarin.Forms calls propertyChanged only when a value actually changes, so
        /// default values are never pushed to the children.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(ButtonBase), "",
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // The null-conditional ToString passes null through, so setting Text to null
                    // gives the label null text instead of throwing.
                    OnTextChanged(bindable, oldValue?.ToString(), newValue?.ToString());
                });

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        static void OnTextChanged(BindableObject bindable, string oldValue, string newValue)
        {
            var control = bindable as ButtonBase;
            if (control == null)
                return;

            if (control.ContentLabel != null)
            {
                control.ContentLabel.Text = newValue;
            }
        }

        #endregion

        #region TextColor

        /// <summary>
        /// Color.Default is the default here, and the callback does not run for a default value, so
        /// the label keeps its own text color until TextColor is assigned explicitly.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
           BindableProperty.Create("TextColor", typeof(Color), typeof(ButtonBase), Color.Default,
               propertyChanged: (bindable, oldValue, newValue) =>
               {
                   OnTextColorChanged(bindable, (Color)oldValue, (Color)newValue);
               });

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        static void OnTextColorChanged(BindableObject bindable, Color oldValue, Color newValue)
        {
            var control = bindable as ButtonBase;
            if (control == null)
                return;

            if (control.ContentLabel != null)
            {
                control.ContentLabel.TextColor = newValue;
            }
        }

        #endregion

        #region FontFamily

        public static readonly BindableProperty FontFamilyProperty =
           BindableProperty.Create("FontFamily", typeof(string), typeof(ButtonBase), "",
               propertyChanged: (bindable, oldValue, newValue) =>
               {
                   OnFontFamilyChanged(bindable, oldValue?.ToString(), newValue?.ToString());
               });

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        static void OnFontFamilyChanged(BindableObject bindable, string oldValue, string newValue)
        {
            var control = bindable as ButtonBase;
            if (control == null)
                return;

            if (control.ContentLabel != null)
            {
                control.ContentLabel.FontFamily = newValue;
            }
        }

        #endregion

        #region FontSize

        /// <summary>
        /// The default is read once from Device.GetNamedSize for a Label, when the type is first
        /// initialised, and is not re-evaluated for each instance.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
           BindableProperty.Create("FontSize", typeof(double), typeof(ButtonBase),
               Device.GetNamedSize(NamedSize.Default, typeof(Label)),
               propertyChanged: (bindable, oldValue, newValue) =>
               {
                   OnFontSizeChanged(bindable, (double)oldValue, (double)newValue);
               });

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        static void OnFontSizeChanged(BindableObject bindable, double oldValue, double newValue)
        {
            var control = bindable as ButtonBase;
            if (control == null)
                return;

            if (control.ContentLabel != null)
            {
                control.ContentLabel.FontSize = newValue;
            }
        }

        #endregion

        #region FontAttributes

        public static readonly BindableProperty FontAttributesProperty =
           BindableProperty.Create("FontAttributes", typeof(FontAttributes), typeof(ButtonBase), FontAttributes.None,
           propertyChanged: (bindable, oldValue, newValue) =>
           {
               OnFontAttributesChanged(bindable, (FontAttributes)oldValue, (FontAttributes)newValue);
           });

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        static void OnFontAttributesChanged(BindableObject bindable, FontAttributes oldValue, FontAttributes newValue)
        {
            var control = bindable as ButtonBase;
            if (control == null)
                return;

            if (control.ContentLabel != null)
            {
                control.ContentLabel.FontAttributes = newValue;
            }
        }

        #endregion

        #region ImageHeightRequest

        /// <summary>
        /// The default mirrors VisualElement.HeightRequest's own default, so leaving this property
        /// unset leaves the image's height request as it was. Both image-size properties bind
        /// TwoWay by default.
        /// </summary>
        public static readonly BindableProperty ImageHeightRequestProperty =
          BindableProperty.Create("ImageHeightRequest", typeof(double), typeof(ButtonBase), (double)VisualElement.HeightRequestProperty.DefaultValue,
              propertyChanged: (bindable, oldValue, newValue) =>
              {
                  OnImageHeightRequestChanged(bindable, (double)oldValue, (double)newValue);
              }, defaultBindingMode: BindingMode.TwoWay);

        public double ImageHeightRequest
        {
            get { return (double)GetValue(ImageHeightRequestProperty); }
            set { SetValue(ImageHeightRequestProperty, value); }
        }

        static void OnImageHeightRequestChanged(BindableObject bindable, double oldValue, double newValue)
        {
            var control = bindable as ButtonBase;
            if (control == null)
                return;

            if (control.ContentImage != null)
            {
                control.ContentImage.HeightRequest = newValue;
            }
        }

        #endregion

        #region ImageWidthRequest

        public static readonly BindableProperty ImageWidthRequestProperty =
          BindableProperty.Create("ImageWidthRequest", typeof(double), typeof(ButtonBase), (double)VisualElement.WidthRequestProperty.DefaultValue,
              propertyChanged: (bindable, oldValue, newValue) =>
              {
                  OnImageWidthRequestChanged(bindable, (double)oldValue, (double)newValue);
              }, defaultBindingMode: BindingMode.TwoWay);

        public double ImageWidthRequest
        {
            get { return (double)GetValue(ImageWidthRequestProperty); }
            set { SetValue(ImageWidthRequestProperty, value); }
        }

        static void OnImageWidthRequestChanged(BindableObject bindable, double oldValue, double newValue)
        {
            var control = bindable as ButtonBase;
            if (control == null)
                return;

            if (control.ContentImage != null)
            {
                control.ContentImage.WidthRequest = newValue;
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// Command and CommandParameter are stored values only. Nothing here watches them for
        /// changes; OnViewTapped reads them when a tap occurs.
        /// </summary>
        public static BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ButtonBase), null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(ButtonBase), null, defaultBindingMode: BindingMode.TwoWay);

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        #endregion


        /// <summary>
        /// The order of steps is fixed: start the timer, raise Clicked, then run the command.
        /// Clicked is raised whether or not Command is set or can execute.
        /// </summary>
        protected virtual void OnViewTapped(object sender, EventArgs e)
        {
            BackgroundColorTimer();

            if (Clicked != null)
                Clicked(this, EventArgs.Empty);

            // CanExecute is checked with the current CommandParameter on each tap. When it returns
            // false, Execute is skipped, but Clicked has already been raised.
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);

        }

        /// <summary>
        /// Clears each element's recognizers before adding one, so calling this again does not
        /// attach a second handler and fire OnViewTapped twice. It also removes any recognizers
        /// that callers added to these elements.
        /// </summary>
        protected void UpdateTapGesture()
        {
            ContentLabel.GestureRecognizers.Clear();
            ContentImage.GestureRecognizers.Clear();
            ContentLayout.GestureRecognizers.Clear();
            GestureRecognizers.Clear();
            

            // A single recognizer instance is shared by the frame, the layout, the label and the
            // image, so a tap on any of them goes to the same OnViewTapped.
            var tgr = new TapGestureRecognizer();
            tgr.NumberOfTapsRequired = 1;
            tgr.Tapped += OnViewTapped;


            ContentLabel.GestureRecognizers.Add(tgr);
            ContentImage.GestureRecognizers.Add(tgr);
            ContentLayout.GestureRecognizers.Add(tgr);
            GestureRecognizers.Add(tgr);
        }

        /// <summary>
        /// While a timer is pending, further calls return at once. Taps less than 80 ms apart
        /// therefore start one timer between them, not one each.
        /// </summary>
        protected void BackgroundColorTimer()
        {
            if (IsTimerRunning)
                return;

            IsTimerRunning = true;
            // Device.StartTimer repeats while the callback returns true. The callback clears the
            // flag and then returns it, so it returns false and the timer runs exactly once.
            Device.StartTimer(TimeSpan.FromMilliseconds(80), () =>
            {
                IsTimerRunning = false;
                return IsTimerRunning;
            });
        }
    }
}
