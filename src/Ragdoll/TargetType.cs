/*
 * Tells whether a Target is a player or a bot.
 */
namespace Ragdoll.Targets
{
    public enum TargetType
    {
        Player,
        Bot
    }
}
