/*
 * Turns a ToggleButton into a check box that flips IsChecked on each tap while enabled, ignores
 * taps while disabled, and shows its image in grayscale when IsEnabled becomes false.
 */
using System;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class CheckBox : ToggleButton
    {
        public CheckBox()
        {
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

        protected override void OnViewTapped(object sender, EventArgs e)
        {
            // Returning before the base call means a disabled check box neither toggles nor raises
            // Clicked or runs Command.
            if (!IsEnabled)
                return;
            
            IsChecked = !IsChecked;

            base.OnViewTapped(sender, e);
        }
    }
}
