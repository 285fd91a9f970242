/*
 * XAML markup extensions that scale dp and sp values by density rates from the platform's
 * IBaseDensity service. Each extension class resolves that result through the service locator on
 * its first use and caches it in a static field shared by every instance of that class.
 * DensityExtension chooses a width, height or smaller-of-both rate and returns a double, a
 * GridLength or a Thickness; DensityFontExtension rounds a scaled font size.
 */
using System;
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CommonServiceLocator;
using Prism;
using Prism.Services;

namespace Scalable
{
    [ContentProperty("Dp")]
    public class DensityExtension : IMarkupExtension
    {
        static DensityResult Density;

		public PageType pageType { get; set; }
		public string Dp { get; set; } = string.Empty;
		public string type { get; set; } = string.Empty;
		public string convert { get; set; } = string.Empty;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // The first use resolves the density once, and every later markup use of this class
            // reuses the cached result.
            if (Density is null)
            {
                var service = ServiceLocator.Current.GetInstance<IDependencyService>();
                Density = service.Get<IBaseDensity>().Get();
			}

            var magnification = 1.0;

			// On tablets each use writes its pageType into the shared cached result before the
			// rates are read.
			if (Device.Idiom.Equals(TargetIdiom.Tablet))
				Density.PageType = pageType;

			// Any type value other than "width" or "height", including an empty one, uses the
			// smaller rate: width 1.2 and height 0.9 give 0.9.
			switch (type.ToLowerInvariant())
            {
                case "width":
                    magnification = Density.DpWidthRate;
                    break;
                case "height":
                    magnification = Density.DpHeightRate;
                    break;
				case "minimun":
					magnification = Math.Min(Density.DpWidthRate, Density.DpHeightRate);
					break;
				default:
                    magnification = Math.Min(Density.DpWidthRate, Density.DpHeightRate);
                    break;
            }

            double source;
			// Parsing uses the invariant culture, so "1.5" reads the same in every locale;
			// unparsable text leaves source at 0.
			double.TryParse(Dp, NumberStyles.Number, CultureInfo.InvariantCulture, out source);

            switch (convert.ToLowerInvariant())
            {
                case "thickness":
                    // The thickness case ignores type, scaling top and bottom by the height rate
                    // and left and right by the width rate: "10" with rates 1.5 and 2 gives 15 at
                    // the sides and 20 at the top and bottom.
                    var thickness = (Thickness)new ThicknessTypeConverter().ConvertFromInvariantString(Dp);
                    thickness.Top = thickness.Top * Density.DpHeightRate;
                    thickness.Left = thickness.Left * Density.DpWidthRate;
                    thickness.Right = thickness.Right * Density.DpWidthRate;
                    thickness.Bottom = thickness.Bottom * Density.DpHeightRate;
                    return thickness;
                case "gridlength":
                    return new GridLength(source * magnification);
                default:
                    return source * magnification;

            }
        }
    }

	[ContentProperty("Sp")]
	public class DensityFontExtension : IMarkupExtension
	{
		static DensityResult Density;

		public int Sp { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Density is null)
			{
                var service = ServiceLocator.Current.GetInstance<IDependencyService>();
                Density = service.Get<IBaseDensity>().Get();
			}

			// Adding 0.5 before rounding to a whole number: Sp 14 at rate 1.1 gives 15.4 + 0.5 =
			// 15.9, which becomes 16.
			return Math.Round(0.5 + Sp * Density.SpRate, 0);
		}
	}
}
