/*
 * Holds two process-wide flags; they start false, and nothing here resets them.
 */
namespace Ragdoll.Settings
{
    public static class StaticSettings
    {
        public static bool IsThisGameThisBot;
        public static bool IsGameStarted;
    }
}
