/*
 * Maps an index from 0 to 255, called DT here, to a Celsius and a Fahrenheit value through a fixed
 * 256-entry table, and maps temperatures back to an index. The To methods index the table
 * directly. The From methods scan the table for the first entry at or above the value they are
 * given. The GetSelectable methods key a dictionary by the displayed temperature so that DTs
 * showing the same value appear once, then order the DTs that remain. The only shared state is the
 * private static table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scalable.Extensions;

namespace Scalable.Utilities
{
    public static class TemperatureUtility
    {
        /// <summary>
        /// Entry i holds Celsius -35 + 0.5 × i and its Fahrenheit value, from index 0 (-35.0 °C,
        /// -31 °F) to 255 (92.5 °C, 198 °F). Even indexes are whole Celsius degrees and odd ones
        /// are half degrees. Celsius strictly rises. Fahrenheit never falls, but it repeats on some
        /// neighbours, such as 110 and 111, which both show 68 °F. The brace pairs rely on a
        /// two-argument Add extension being in scope.
        /// </summary>
        private static readonly IList<Tuple<decimal, decimal>> temperatures = new List<Tuple<decimal, decimal>>
        {
            { -35.0m, -31.0m },
            { -34.5m, -31.0m },
            { -34.0m, -30.0m },
            { -33.5m, -29.0m },
            { -33.0m, -28.0m },
            { -32.5m, -27.0m },
            { -32.0m, -26.0m },
            { -31.5m, -25.0m },
            { -31.0m, -24.0m },
            { -30.5m, -23.0m },
            { -30.0m, -22.0m },
            { -29.5m, -22.0m },
            { -29.0m, -21.0m },
            { -28.5m, -20.0m },
            { -28.0m, -19.0m },
            { -27.5m, -18.0m },
            { -27.0m, -17.0m },
            { -26.5m, -16.0m },
            { -26.0m, -15.0m },
            { -25.5m, -14.0m },
            { -25.0m, -13.0m },
            { -24.5m, -13.0m },
            { -24.0m, -12.0m },
            { -23.5m, -11.0m },
            { -23.0m, -10.0m },
            { -22.5m, -9.0m },
            { -22.0m, -8.0m },
            { -21.5m, -7.0m },
            { -21.0m, -6.0m },
            { -20.5m, -5.0m },
            { -20.0m, -4.0m },
            { -19.5m, -4.0m },
            { -19.0m, -3.0m },
            { -18.5m, -2.0m },
            { -18.0m, -1.0m },
            { -17.5m, 0.0m },
            { -17.0m, 1.0m },
            { -16.5m, 2.0m },
            { -16.0m, 3.0m },
            { -15.5m, 4.0m },
            { -15.0m, 5.0m },
            { -14.5m, 5.0m },
            { -14.0m, 6.0m },
            { -13.5m, 7.0m },
            { -13.0m, 8.0m },
            { -12.5m, 9.0m },
            { -12.0m, 10.0m },
            { -11.5m, 11.0m },
            { -11.0m, 12.0m },
            { -10.5m, 13.0m },
            { -10.0m, 14.0m },
            { -9.5m, 14.0m },
            { -9.0m, 15.0m },
            { -8.5m, 16.0m },
            { -8.0m, 17.0m },
            { -7.5m, 18.0m },
            { -7.0m, 19.0m },
            { -6.5m, 20.0m },
            { -6.0m, 21.0m },
            { -5.5m, 22.0m },
            { -5.0m, 23.0m },
            { -4.5m, 23.0m },
            { -4.0m, 24.0m },
            { -3.5m, 25.0m },
            { -3.0m, 26.0m },
            { -2.5m, 27.0m },
            { -2.0m, 28.0m },
            { -1.5m, 29.0m },
            { -1.0m, 30.0m },
            { -0.5m, 31.0m },
            { 0.0m, 32.0m },
            { 0.5m, 32.0m },
            { 1.0m, 33.0m },
            { 1.5m, 34.0m },
            { 2.0m, 35.0m },
            { 2.5m, 36.0m },
            { 3.0m, 37.0m },
            { 3.5m, 38.0m },
            { 4.0m, 39.0m },
            { 4.5m, 40.0m },
            { 5.0m, 41.0m },
            { 5.5m, 41.0m },
            { 6.0m, 42.0m },
            { 6.5m, 43.0m },
            { 7.0m, 44.0m },
            { 7.5m, 45.0m },
            { 8.0m, 46.0m },
            { 8.5m, 47.0m },
            { 9.0m, 48.0m },
            { 9.5m, 49.0m },
            { 10.0m, 50.0m },
            { 10.5m, 50.0m },
            { 11.0m, 51.0m },
            { 11.5m, 52.0m },
            { 12.0m, 53.0m },
            { 12.5m, 54.0m },
            { 13.0m, 55.0m },
            { 13.5m, 56.0m },
            { 14.0m, 57.0m },
            { 14.5m, 58.0m },
            { 15.0m, 59.0m },
            { 15.5m, 59.0m },
            { 16.0m, 60.0m },
            { 16.5m, 61.0m },
            { 17.0m, 62.0m },
            { 17.5m, 63.0m },
            { 18.0m, 64.0m },
            { 18.5m, 65.0m },
            { 19.0m, 66.0m },
            { 19.5m, 67.0m },
            { 20.0m, 68.0m },
            { 20.5m, 68.0m },
            { 21.0m, 69.0m },
            { 21.5m, 70.0m },
            { 22.0m, 71.0m },
            { 22.5m, 72.0m },
            { 23.0m, 73.0m },
            { 23.5m, 74.0m },
            { 24.0m, 75.0m },
            { 24.5m, 76.0m },
            { 25.0m, 77.0m },
            { 25.5m, 77.0m },
            { 26.0m, 78.0m },
            { 26.5m, 79.0m },
            { 27.0m, 80.0m },
            { 27.5m, 81.0m },
            { 28.0m, 82.0m },
            { 28.5m, 83.0m },
            { 29.0m, 84.0m },
            { 29.5m, 85.0m },
            { 30.0m, 86.0m },
            { 30.5m, 86.0m },
            { 31.0m, 87.0m },
            { 31.5m, 88.0m },
            { 32.0m, 89.0m },
            { 32.5m, 90.0m },
            { 33.0m, 91.0m },
            { 33.5m, 92.0m },
            { 34.0m, 93.0m },
            { 34.5m, 94.0m },
            { 35.0m, 95.0m },
            { 35.5m, 95.0m },
            { 36.0m, 96.0m },
            { 36.5m, 97.0m },
            { 37.0m, 98.0m },
            { 37.5m, 99.0m },
            { 38.0m, 100.0m },
            { 38.5m, 101.0m },
            { 39.0m, 102.0m },
            { 39.5m, 103.0m },
            { 40.0m, 104.0m },
            { 40.5m, 104.0m },
            { 41.0m, 105.0m },
            { 41.5m, 106.0m },
            { 42.0m, 107.0m },
            { 42.5m, 108.0m },
            { 43.0m, 109.0m },
            { 43.5m, 110.0m },
            { 44.0m, 111.0m },
            { 44.5m, 112.0m },
            { 45.0m, 113.0m },
            { 45.5m, 113.0m },
            { 46.0m, 114.0m },
            { 46.5m, 115.0m },
            { 47.0m, 116.0m },
            { 47.5m, 117.0m },
            { 48.0m, 118.0m },
            { 48.5m, 119.0m },
            { 49.0m, 120.0m },
            { 49.5m, 121.0m },
            { 50.0m, 122.0m },
            { 50.5m, 122.0m },
            { 51.0m, 123.0m },
            { 51.5m, 124.0m },
            { 52.0m, 125.0m },
            { 52.5m, 126.0m },
            { 53.0m, 127.0m },
            { 53.5m, 128.0m },
            { 54.0m, 129.0m },
            { 54.5m, 130.0m },
            { 55.0m, 131.0m },
            { 55.5m, 131.0m },
            { 56.0m, 132.0m },
            { 56.5m, 133.0m },
            { 57.0m, 134.0m },
            { 57.5m, 135.0m },
            { 58.0m, 136.0m },
            { 58.5m, 137.0m },
            { 59.0m, 138.0m },
            { 59.5m, 139.0m },
            { 60.0m, 140.0m },
            { 60.5m, 140.0m },
            { 61.0m, 141.0m },
            { 61.5m, 142.0m },
            { 62.0m, 143.0m },
            { 62.5m, 144.0m },
            { 63.0m, 145.0m },
            { 63.5m, 146.0m },
            { 64.0m, 147.0m },
            { 64.5m, 148.0m },
            { 65.0m, 149.0m },
            { 65.5m, 149.0m },
            { 66.0m, 150.0m },
            { 66.5m, 151.0m },
            { 67.0m, 152.0m },
            { 67.5m, 153.0m },
            { 68.0m, 154.0m },
            { 68.5m, 155.0m },
            { 69.0m, 156.0m },
            { 69.5m, 157.0m },
            { 70.0m, 158.0m },
            { 70.5m, 158.0m },
            { 71.0m, 159.0m },
            { 71.5m, 160.0m },
            { 72.0m, 161.0m },
            { 72.5m, 162.0m },
            { 73.0m, 163.0m },
            { 73.5m, 164.0m },
            { 74.0m, 165.0m },
            { 74.5m, 166.0m },
            { 75.0m, 167.0m },
            { 75.5m, 167.0m },
            { 76.0m, 168.0m },
            { 76.5m, 169.0m },
            { 77.0m, 170.0m },
            { 77.5m, 171.0m },
            { 78.0m, 172.0m },
            { 78.5m, 173.0m },
            { 79.0m, 174.0m },
            { 79.5m, 175.0m },
            { 80.0m, 176.0m },
            { 80.5m, 176.0m },
            { 81.0m, 177.0m },
            { 81.5m, 178.0m },
            { 82.0m, 179.0m },
            { 82.5m, 180.0m },
            { 83.0m, 181.0m },
            { 83.5m, 182.0m },
            { 84.0m, 183.0m },
            { 84.5m, 184.0m },
            { 85.0m, 185.0m },
            { 85.5m, 185.0m },
            { 86.0m, 186.0m },
            { 86.5m, 187.0m },
            { 87.0m, 188.0m },
            { 87.5m, 189.0m },
            { 88.0m, 190.0m },
            { 88.5m, 191.0m },
            { 89.0m, 192.0m },
            { 89.5m, 193.0m },
            { 90.0m, 194.0m },
            { 90.5m, 194.0m },
            { 91.0m, 195.0m },
            { 91.5m, 196.0m },
            { 92.0m, 197.0m },
            { 92.5m, 198.0m }
        };

        // 混合液温度[℃] / 温調温度[℃]
        public static decimal MinCelsius => temperatures.Min(x => x.Item1);
        /// <summary>
        /// Each bound runs a LINQ scan over the whole table on every access; the Celsius bounds are
        /// -35.0 and 92.5.
        /// </summary>
        public static decimal MaxCelsius => temperatures.Max(x => x.Item1);

        // 混合液温度[℉] / 温調温度[℉]
        public static decimal MinFahrenheit => temperatures.Min(x => x.Item2);
        /// <summary>
        /// These are also recomputed on every access; the Fahrenheit bounds are -31 and 198.
        /// </summary>
        public static decimal MaxFahrenheit => temperatures.Max(x => x.Item2);

        /// <summary>
        /// Extension on a DT that returns the Celsius column at that index, e.g. 106 gives 18.0.
        /// </summary>
        public static decimal ToCelsius(this int value)
        {
            // The bounds match the table's 256 entries, so an out-of-range DT fails here with the
            // argument's name.
            if (value < 0 || value > 255) { throw new ArgumentOutOfRangeException(nameof(value)); }
            return temperatures[value].Item1;
        }

        /// <summary>
        /// Rounds up onto the table: it returns the index of the first entry whose Celsius value is
        /// not below value. So 18.2 gives 107 (18.5 °C), and an exact 18.0 gives 106.
        /// </summary>
        public static int FromCelsius(decimal value)
        {
            if (value < MinCelsius || value > MaxCelsius) { throw new ArgumentOutOfRangeException(nameof(value)); }

            // SkipWhile stops at the first entry at or above value, and the range check above
            // ensures such an entry exists.
            var temp = temperatures.SkipWhile(x => x.Item1 < value).FirstOrDefault();
            if (temp == null) { throw new ArgumentOutOfRangeException(nameof(value)); }

            // IndexOf compares tuples by value, and Celsius values are unique, so this is the
            // position where SkipWhile stopped.
            return temperatures.IndexOf(temp);
        }

        /// <summary>
        /// Same indexing as ToCelsius, but on the Fahrenheit column, e.g. 106 gives 64.
        /// </summary>
        public static decimal ToFahrenheit(this int value)
        {
            if (value < 0 || value > 255) { throw new ArgumentOutOfRangeException(nameof(value)); }
            return temperatures[value].Item2;
        }

        /// <summary>
        /// Because Fahrenheit values repeat, the first match is the lower of the duplicates. So 68
        /// gives 110 (20.0 °C), never 111, and 67.5 also rounds up to 110.
        /// </summary>
        public static int FromFahrenheit(decimal value)
        {
            if (value < MinFahrenheit || value > MaxFahrenheit) { throw new ArgumentOutOfRangeException(nameof(value)); }

            var temp = temperatures.SkipWhile(x => x.Item2 < value).FirstOrDefault();
            if (temp == null) { throw new ArgumentOutOfRangeException(nameof(value)); }

            // Each Celsius–Fahrenheit pair is unique, so IndexOf lands on the same entry that
            // SkipWhile found.
            return temperatures.IndexOf(temp);
        }

        // 現在の温度を含めて、選択可能な温度の DT を列挙
        public static IEnumerable<int> GetSelectableTemperature(Option<int> currentDt, int minimum, int maximum, TemperatureDisplay display)
        {
            // DT ではなく表示される温度を ToDt したもので比較する
            var candidate = new Dictionary<decimal, int>();

            // 現在の温度が 0.5℃単位の場合に、nullable で半端な温度が挿入されることがある
            var currentHasHalfValue = false;
            // The current DT is inserted first, so it keeps the slot when another DT in the range
            // shows the same temperature. A current DT outside minimum..maximum is left out and
            // leaves the half flag false.
            currentDt.Match(
                some: dt =>
                {
                    if (minimum <= dt && dt <= maximum)
                    {
                        var temp = display.IsCelcius() ? ToCelsius(dt) : ToFahrenheit(dt);
                        candidate.Add(temp, dt);

                        // Odd DTs are the half-degree Celsius entries, e.g. 107 is 18.5 °C.
                        currentHasHalfValue = ((dt % 2) == 1);
                    }
                },
                none: () => { });

            var pitch = display.ToDtPitch();

            // The plain walk is used for Fahrenheit, for a step of 1, or when the current DT is a
            // whole degree. Only a Celsius display with a larger step and an odd current DT takes
            // the odd-aligned walk below.
            if (display.IsFahrenheit() || pitch == 1 || currentHasHalfValue == false)
            {
                // Example: Fahrenheit, step 1, range 106..128, current 111. First 111 is stored as
                // 68 °F. Then 110 also shows 68 °F and is skipped, so the list holds 111 instead
                // of 110.
                for (var i = minimum; i <= maximum; i += pitch)
                {
                    var temp = display.IsCelcius() ? ToCelsius(i) : ToFahrenheit(i);
                    // Skipping temperatures already listed also keeps Dictionary.Add from throwing
                    // on a duplicate key.
                    if (candidate.ContainsKey(temp) == false)
                    {
                        candidate.Add(temp, i);
                    }
                }
            }
            else
            {
                // 最低温度から2単位刻みで半端な温度を探索する
                if((minimum % 2) == 0) { minimum += 1; }
                // With a step of 2, range 106..128 and current 107, minimum moves to 107. The loop
                // then adds 107, 109 … 127, which are the half degrees from 18.5 to 28.5 °C.
                for (var i = minimum; i <= maximum; i += pitch)
                {
                    var temp = display.IsCelcius() ? ToCelsius(i) : ToFahrenheit(i);
                    if (candidate.ContainsKey(temp) == false)
                    {
                        candidate.Add(temp, i);
                    }
                }

                // 最大温度に整数があるならば追加する
                if ((maximum % 2) == 0)
                {
                    // An even maximum is a whole degree that an even step from an odd start passes
                    // over, so it is added on its own. In the example above, 128 (29.0 °C) closes
                    // the list.
                    var temp = display.IsCelcius() ? ToCelsius(maximum) : ToFahrenheit(maximum);
                    if (candidate.ContainsKey(temp) == false)
                    {
                        candidate.Add(temp, maximum);
                    }
                }
            }

            // Ordering by DT also orders by temperature, since neither column falls as the index
            // rises.
            return candidate.Values.OrderBy(v => v);
        }

        // 選択可能な温度の DT を、起動画面用に降順で列挙
        public static IEnumerable<int> GetSelectableTemperatureForPattern(Option<int> currentDt, TemperatureDisplay display)
        {
            // Fixed range 106 to 128 (18.0 to 29.0 °C, 64 to 84 °F), reversed so the highest DT
            // comes first.
            return GetSelectableTemperature(currentDt, 106, 128, display).OrderByDescending(dt => dt);
        }

        // 温調温度の変更範囲を列挙
        public static IEnumerable<int> GetSelectableTemperatureRange(TemperatureDisplay display)
        {
            var candidate = new Dictionary<decimal, int>();

            // Every DT here is even, so each is a whole Celsius degree from 18.0 to 29.0. Their
            // Fahrenheit values, 64 up to 84, are also all different, so neither display repeats a
            // key.
            var range = new[] {
                106, 108, 110, 112, 114, 116, 118, 120, 122, 124, 126, 128
            };
            foreach (var dt in range)
            {
                var temp = display.IsCelcius() ? ToCelsius(dt) : ToFahrenheit(dt);
                // Dictionary.Add throws on a repeated key, so any DT added to the range must show
                // a value not already present in either display.
                candidate.Add(temp, dt);
            }

            // Returns the same twelve DTs in ascending order.
            return candidate.Values.OrderBy(v => v);
        }

        // 選択可能な温度の DT を、起動画面用に降順で列挙
        public static IEnumerable<int> GetSelectableTemperatureForRange(TemperatureDisplay display)
        {
            // Same twelve DTs, with the highest first.
            return GetSelectableTemperatureRange(display).OrderByDescending(dt => dt);
        }

        // 与えられた decimal を、TemperatureDisplay に基づいてフォーマットする
        public static string ToFormattedString(this decimal temperature, TemperatureDisplay display)
        {
            // Only CelciusPointFive shows one decimal, e.g. 18.5 becomes "18.5"; every other
            // display formats with no decimal part.
            var decimalPlace = (display == TemperatureDisplay.CelciusPointFive) ? 1 : 0;
            // The format is "f0" or "f1", and ToString(string) uses the current culture's decimal
            // separator.
            return temperature.ToString("f" + decimalPlace);
        }
    }
}
