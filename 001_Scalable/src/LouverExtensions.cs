/*
 * Advances a louver setting one step, with a cycle that depends on the run mode. In Cool or Dry
 * the positions run F1–F3 and then Stop; in other modes they run F1–F5 and then Stop. Stop, Swing
 * and NoUse restart at F1.
 */
namespace Scalable
{
    public static class LouverExtensions
    {
        public static Louver Next(this Louver current, RunMode mode)
        {
            bool isCool = mode == RunMode.Cool || mode == RunMode.Dry;

            switch (current)
            {
                case Louver.NoUse:
                    return Louver.F1;

                case Louver.F1:
                    return Louver.F2;

                case Louver.F2:
                    return Louver.F3;

                case Louver.F3:
                    // F4 and F5 appear only outside cooling; if they are reached while in Cool or
                    // Dry, the next step returns to F1.
                    return isCool == false ? Louver.F4 : Louver.Stop;

                case Louver.F4:
                    return isCool == false ? Louver.F5 : Louver.F1;

                case Louver.F5:
                    return isCool == false ? Louver.Stop : Louver.F1;

                case Louver.Stop:
                    return Louver.F1;

                case Louver.Swing:
                    return Louver.F1;

                default:
                    // Any value not listed maps to NoUse.
                    return Louver.NoUse;
            }
        }
    }
}
