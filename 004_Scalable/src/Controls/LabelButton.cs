/*
 * Builds a text-only button: the constructor removes the image from the layout, leaving the label
 * as the only child. The text starts in a fixed RGB color. Two bindable alignment properties map
 * the TextAlignment values Start, Center and End onto the label's horizontal and vertical
 * LayoutOptions.
 */
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class LabelButton : ButtonBase
    {
        /// <summary>
        /// For example, setting End makes the label EndAndExpand, so it moves to the right edge of
        /// the free space. Any value other than the three listed cases leaves the options
        /// unchanged. The direct cast requires the bindable object to be a LabelButton.
        /// </summary>
        public static BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment),
            typeof(TextAlignment), typeof(LabelButton), TextAlignment.Center, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
            {
                LabelButton ButtonView = (LabelButton)bindable;
                switch ((TextAlignment)newValue)
                {
                    default:
                        break;
                    case TextAlignment.Center:
                        ButtonView.ContentLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                        break;
                    case TextAlignment.Start:
                        ButtonView.ContentLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                        break;
                    case TextAlignment.End:
                        ButtonView.ContentLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                        break;
                }
            });

        /// <summary>
        /// This works the same way as the horizontal mapping, but on the vertical axis. For
        /// example, Start gives StartAndExpand, which pins the text to the top.
        /// </summary>
        public static BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment),
           typeof(TextAlignment), typeof(LabelButton), TextAlignment.Center, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
           {
               LabelButton ButtonView = (LabelButton)bindable;
               switch ((TextAlignment)newValue)
               {
                   default:
                       break;
                   case TextAlignment.Center:
                       ButtonView.ContentLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                       break;
                   case TextAlignment.Start:
                       ButtonView.ContentLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                       break;
                   case TextAlignment.End:
                       ButtonView.ContentLabel.VerticalOptions = LayoutOptions.EndAndExpand;
                       break;
               }
           });

        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }
        public TextAlignment VerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }

        public LabelButton()
        {
            // The alignment callbacks do not run for the unchanged Center default, so these lines
            // set the label to match what Center would produce.
            ContentLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            ContentLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            ContentLayout.Children.Clear();
            ContentLayout.Children.Add(ContentLabel);


            // Assigning a value here differs from the Color.Default default, so the TextColor
            // callback runs and colors the label. The integer components use the 0–255 range.
            TextColor = Color.FromRgb(47, 92, 148);
        }
    }
}
