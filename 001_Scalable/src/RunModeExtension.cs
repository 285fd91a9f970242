/*
 * Answers two questions about a run mode: whether a flags value of supported modes allows it, and
 * whether it is one of the automatic modes.
 */
namespace Scalable
{
    public static class RunModeExtension
    {
        public static bool IsSelectable(this RunMode mode, RunModeProprieties modePropriety)
        {
            switch (mode)
            {
                case RunMode.NoUse:
                    return modePropriety.HasFlag(RunModeProprieties.None);

                case RunMode.Heat:
                    return modePropriety.HasFlag(RunModeProprieties.Heat);

                case RunMode.Cool:
                    return modePropriety.HasFlag(RunModeProprieties.Cool);

                case RunMode.Fan:
                    return modePropriety.HasFlag(RunModeProprieties.Fan);

                case RunMode.Dry:
                    return modePropriety.HasFlag(RunModeProprieties.Dry);

                case RunMode.Auto:
                // Auto_Cool shares the Auto flag, so it is selectable exactly when Auto is.
                case RunMode.Auto_Cool:
                    return modePropriety.HasFlag(RunModeProprieties.Auto);

                default:
                    // Any mode without a matching flag is never selectable.
                    return false;
            }
        }

        public static bool IsAuto(this RunMode mode)
        {
            // Both automatic variants count as auto, so callers need not test Auto_Cool on its
            // own.
            return mode == RunMode.Auto || mode == RunMode.Auto_Cool;
        }
    }
}
