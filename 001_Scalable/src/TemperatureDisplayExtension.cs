/*
 * Derives unit and step information from a TemperatureDisplay setting. FahrenheitOne is the only
 * Fahrenheit value and CelciusPointFive the only half-degree one; every other value counts as
 * Celsius with a one-degree pitch.
 */
namespace Scalable
{
    public static class TemperatureDisplayExtension
    {
        public static bool IsCelcius(this TemperatureDisplay display)
        {
            return display != TemperatureDisplay.FahrenheitOne;
        }

        public static bool IsFahrenheit(this TemperatureDisplay display)
        {
            return display == TemperatureDisplay.FahrenheitOne;
        }

        public static bool IsPitchOne(this TemperatureDisplay display)
        {
            return display != TemperatureDisplay.CelciusPointFive;
        }

        public static bool IsPitchPointFive(this TemperatureDisplay display)
        {
            return display == TemperatureDisplay.CelciusPointFive;
        }

        public static decimal ToPitch(this TemperatureDisplay display)
        {
            return display.IsPitchOne() ? 1M : 0.5M;
        }

        /// <summary>
        /// Returns 2 for CelciusOne and 1 for every other value; for Celsius this equals ToPitch
        /// divided by 0.5, e.g. CelciusOne gives 1 / 0.5 = 2.
        /// </summary>
        public static int ToDtPitch(this TemperatureDisplay display)
        {
            switch (display)
            {
                case TemperatureDisplay.FahrenheitOne:
                    return 1;

                case TemperatureDisplay.CelciusOne:
                    return 2;

                default:
                    return 1;
            }
        }
    }
}
