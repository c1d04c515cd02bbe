using System.Collections.Generic;

/// <summary>
/// Counts the statistics the daily quests are made of.
/// </summary>
public class DailyQuestData
{
    public static DailyQuestData Instance { get; } = new DailyQuestData();

    internal readonly Dictionary<string, int> statistics = new Dictionary<string, int>();

    public void AddStatistic(DailyStatName stat, string value)
    {
        string key = stat + ":" + value;
        statistics.TryGetValue(key, out int count);
        statistics[key] = count + 1;
    }
}
