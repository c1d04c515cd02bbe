/*
 * A singleton of the player's settings and progress, loaded lazily. The first read of Instance
 * loads settings.json from the persistent data folder, or starts from the field defaults if the
 * file is absent. SaveToDefaultPath writes every field not marked JsonIgnore. The ignored ones
 * (current hero, PvP flag, match data) last only for the session. currentHero is copied from
 * selectedHero on load and by LoadSelectedCharacter, and GetCurrentType returns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's settings and progress, saved as JSON in the persistent data folder.
/// </summary>
[Serializable]
public class PlayerGlobalSettings
{
    internal static PlayerGlobalSettings instance;

    public static PlayerGlobalSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Load();
            }
            return instance;
        }
    }

    public bool Music = true;
    public bool Sound = true;
    public bool Vibro = true;
    public bool NoAds;
    public bool Premium;
    public DateTime PremiumTime;
    public int CustomMenu;
    public bool IsStarterPurchased;
    public int Coins;
    public int Souls;
    public CharacterStore.HeroType selectedHero;

    [JsonIgnore] public CharacterStore.HeroType currentHero;
    [JsonIgnore] public bool isFromPvp;
    [JsonIgnore] public int WinCountForAdsPvP;
    [JsonIgnore] public int matchPoints;
    [JsonIgnore] public List<int> matchData = new List<int>();
    [JsonIgnore] public List<string> pvpPlayedLevels = new List<string>();

    static string DefaultPath => Path.Combine(Application.persistentDataPath, "settings.json");

    static PlayerGlobalSettings Load()
    {
        // Newtonsoft builds the object through its constructor and sets only the members present
        // in the file. A field missing from an older file therefore keeps its initializer, for
        // example Music = true.
        PlayerGlobalSettings settings = File.Exists(DefaultPath)
            ? JsonConvert.DeserializeObject<PlayerGlobalSettings>(File.ReadAllText(DefaultPath))
            : new PlayerGlobalSettings();
        // currentHero is JsonIgnore, so it is never in the file and is set here from the saved
        // selection.
        settings.currentHero = settings.selectedHero;
        return settings;
    }

    public void SaveToDefaultPath()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // Rewrites the whole file each time, creating the folder first if it is missing.
        File.WriteAllText(DefaultPath, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    /// <summary>
    /// The hero selected in the menu becomes the one played.
    /// </summary>
    public void LoadSelectedCharacter()
    {
        currentHero = selectedHero;
    }

    public CharacterStore.HeroType GetCurrentType()
    {
        return currentHero;
    }
}
