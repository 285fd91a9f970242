/*
 * Builds a button with the image first and the label after it, both centered in a horizontally
 * centered layout. An image source bindable property drives ContentImage.Source. A second bindable
 * property controls the image's horizontal placement. While the button is disabled, the image gets
 * a grayscale transformation.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Transformations;
using Scalable.Converters;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class ImageButton : ButtonBase
    {
        /// <summary>
        /// XAML string values for Image pass through StringToImageSourceConverter before they are
        /// stored.
        /// </summary>
        [TypeConverter(typeof(StringToImageSourceConverter))]
        public FileImageSource Image
        {
            get { return (FileImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        static void OnImageChanged(BindableObject bindable, FileImageSource oldValue, FileImageSource newValue)
        {
            var control = bindable as ImageButton;
            if (control == null)
                return;

            if (control.ContentImage != null)
            {
                // When Image is cleared, newValue is null and the image source becomes null.
                control.ContentImage.Source = newValue;
            }
        }

        public LayoutOptions ImageHorizontalOptions
        {
            get { return (LayoutOptions)GetValue(ImageHorizontalOptionsProperty); }
            set { SetValue(ImageHorizontalOptionsProperty, value); }
        }

        public static readonly BindableProperty ImageProperty =
           BindableProperty.Create(nameof(Image), typeof(FileImageSource), typeof(ImageButton), default(FileImageSource),
               propertyChanged: (bindable, oldValue, newValue) =>
               {
                   OnImageChanged(bindable, oldValue as FileImageSource, newValue as FileImageSource);

               });

        /// <summary>
        /// This setting is pushed to ContentImage only when it changes. The constructor copies the
        /// current value once at construction time.
        /// </summary>
        public static readonly BindableProperty ImageHorizontalOptionsProperty =
            BindableProperty.Create(nameof(ImageHorizontalOptions), typeof(LayoutOptions), typeof(ButtonBase), LayoutOptions.Center,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var control = bindable as ImageButton;
                    if (control?.ContentImage != null)
                        control.ContentImage.HorizontalOptions = (LayoutOptions)newValue;
                });

        public ImageButton()
        {
            ContentLabel.HorizontalOptions = LayoutOptions.Center;
            ContentLabel.VerticalOptions = LayoutOptions.Center;

            // At construction time no value has been set yet, so this reads the default,
            // LayoutOptions.Center.
            ContentImage.HorizontalOptions = ImageHorizontalOptions;
            ContentImage.VerticalOptions = LayoutOptions.Center;

            ContentLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;
            ContentLayout.VerticalOptions = LayoutOptions.Center;
            ContentLayout.Orientation = StackOrientation.Horizontal;
            // Clears the children and adds them back in a new order, which puts the image to the
            // left of the label.
            ContentLayout.Children.Clear();
            ContentLayout.Children.Add(ContentImage);
            ContentLayout.Children.Add(ContentLabel);

            // When IsEnabled becomes false, the image gets a grayscale color-space transformation.
            // When it becomes true, the transformation list is set to null, which removes it. Any
            // NullReferenceException raised during the assignment is caught and ignored.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(IsEnabled))
                {
                    try
                    {
                        ContentImage.Transformations = IsEnabled ? null : new System.Collections.Generic.List<FFImageLoading.Work.ITransformation>() { new ColorSpaceTransformation(FFColorMatrix.GrayscaleColorMatrix) };
                    }
                    catch (NullReferenceException)
                    {

                    }
                }
            };
        }
    }
}
