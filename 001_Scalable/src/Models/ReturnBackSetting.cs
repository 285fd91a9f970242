/*
 * Immutable return-back settings, with an optional temperature/time control for cooling and one
 * for heating.
 */
namespace Scalable.Models
{
    public struct ReturnBackControl
    {
        public readonly int Temperature;
        public readonly int Time;

        public ReturnBackControl(int temperature, int time)
        {
            Temperature = temperature;
            Time = time;
        }
    }

    public struct ReturnBackSetting
    {
        /// <summary>
        /// Has neither cooling nor heating control, so its Target is ReturnBack.Release.
        /// </summary>
        public static readonly ReturnBackSetting Release = new ReturnBackSetting(Option.None, Option.None);

        public readonly Option<ReturnBackControl> Cool;
        public readonly Option<ReturnBackControl> Heat;

        public ReturnBackSetting(Option<ReturnBackControl> cool, Option<ReturnBackControl> heat)
        {
            Cool = cool;
            Heat = heat;
        }

        public ReturnBack Target
        {
            get
            {
                // Sets the Cool and Heat flags with bitwise OR for each control present; when
                // neither is present the result stays zero and is reported as Release.
                var target = (ReturnBack)0;
                target |= Cool.IsSome ? ReturnBack.Cool : target;
                target |= Heat.IsSome ? ReturnBack.Heat : target;
                return target == 0 ? ReturnBack.Release : target;
            }
        }
    }
}
