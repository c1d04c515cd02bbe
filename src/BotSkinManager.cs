using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

/// <summary>
/// The bot's hero for the next bot match (an asset in Resources).
/// </summary>
public class BotSkinManager : ScriptableObject
{
    public CharacterObject[] bots;
    public CharacterObject currentBot;

    public static BotSkinManager GetBotObject()
    {
        return Resources.Load<BotSkinManager>("BotSkinManager");
    }

    public static void SetRandomBotObject()
    {
        BotSkinManager manager = GetBotObject();
        manager.currentBot = manager.bots[Random.Range(0, manager.bots.Length)];
    }
}
