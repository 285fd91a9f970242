/*
 * Image control that measures itself from the native image size, scaled to the layout constraints.
 * OnMeasure reaches the platform through reflection: it reads Element's Platform property and
 * VisualElement's IsPlatformEnabled, finds the platform's IPlatform interface and calls its
 * GetNativeSize. That size is then scaled so one side meets a constraint while the image's aspect
 * ratio is kept.
 */
using System;
using System.Linq;
using System.Reflection;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Scalable.Controls.Button
{
    public class ContentImage : CachedImage
    {
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Stays (-1, -1) when no platform is set or it is not enabled; neither side is zero,
            // so this size still goes through the scaling below.
            var result = new SizeRequest(new Size(-1, -1));

            var platformProperty = typeof(Element).GetTypeInfo().GetDeclaredProperty("Platform");
            var isPlatformEnabled = typeof(VisualElement).GetTypeInfo().GetDeclaredProperty("IsPlatformEnabled");

            if (platformProperty.GetValue(this) != null && (bool)isPlatformEnabled.GetValue(this))
            {
                var platform = platformProperty.GetValue(this);
                var iplatformT = platform.GetType().GetTypeInfo().ImplementedInterfaces.First(t => t.Name == "IPlatform");
                var getNativeSizeMethod = iplatformT.GetTypeInfo().GetDeclaredMethod("GetNativeSize");

                result = (SizeRequest)getNativeSizeMethod.Invoke(platform, new object[] { this, widthConstraint, heightConstraint });
            }

            // Comparing the two ratios decides which side limits the result.
            var imageAspectRatio = result.Request.Width / result.Request.Height;
            var constraintsAspectRatio = widthConstraint / heightConstraint;

            double w = result.Request.Width;
            double h = result.Request.Height;

            // A zero side means there is no image size, so an empty request is returned instead of
            // scaling by zero.
            if (w == 0 || h == 0)
            {
                return new SizeRequest(new Size(0, 0));
            }

            double outputWidth = w;
            double outputHeight = h;

            // Example: a 200x100 image (ratio 2) under a 400x100 constraint (ratio 4) with
            // AspectFit gives height min(100, 100) = 100 and width 200 * (100 / 100) = 200.
            if (constraintsAspectRatio > imageAspectRatio)
            {
                switch (Aspect)
                {
                    case Aspect.AspectFit:
                        {
                            // Math.Min only shrinks the image; it is never enlarged beyond its
                            // native size.
                            outputHeight = Math.Min(h, heightConstraint);
                            outputWidth = w * (outputHeight / h);
                            break;
                        }

                    case Aspect.AspectFill:
                        {
                            outputHeight = Math.Min(h, heightConstraint);
                            outputWidth = w * (outputHeight / h);
                            break;
                        }

                    // Other aspects, such as Fill, are limited by width in this case instead.
                    default:
                        {
                            outputWidth = Math.Min(w, widthConstraint);
                            outputHeight = h * (outputWidth / w);
                            break;
                        }
                }
            }
            else if (constraintsAspectRatio < imageAspectRatio)
            {
                // Example: a 200x100 image under a 100x100 constraint (ratio 1 < 2) with AspectFit
                // gives width 100 and height 100 * (100 / 200) = 50.
                switch (Aspect)
                {
                    case Aspect.AspectFit:
                        {
                            outputWidth = Math.Min(w, widthConstraint);
                            outputHeight = h * (outputWidth / w);
                            break;
                        }

                    case Aspect.AspectFill:
                        {
                            outputWidth = Math.Min(w, widthConstraint);
                            outputHeight = h * (outputWidth / w);
                            break;
                        }

                    default:
                        {
                            outputHeight = Math.Min(h, heightConstraint);
                            outputWidth = w * (outputHeight / h);
                            break;
                        }
                }
            }
            else
            {
                // With equal ratios, width alone sets the scale.
                outputWidth = Math.Min(w, widthConstraint);
                outputHeight = h * (outputWidth / w);
            }

            return new SizeRequest(new Size(outputWidth, outputHeight));
        }
    }
}
