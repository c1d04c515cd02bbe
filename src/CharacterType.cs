/// <summary>
/// Tells GunPosition whether its gun belongs to a player or a bot.
/// </summary>
public enum CharacterType
{
    Player,
    Bot
}
