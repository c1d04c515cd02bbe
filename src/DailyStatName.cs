/// <summary>
/// Kinds of statistic; each name prefixes DailyQuestData's counter keys.
/// </summary>
public enum DailyStatName
{
    charPlayed
}
