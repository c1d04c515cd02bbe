/*
 * Writes one JSON file per hero into the persistent data folder, named by its type (for example
 * Man.json) and holding only isUnlocked. The folder is created first, and each save overwrites
 * that hero's file.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

/// <summary>
/// Saves each hero's unlock as JSON.
/// </summary>
public static class LoadManager
{
    public static void SaveCharacterData(CharacterObject hero)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, hero.characterType + ".json"), JsonConvert.SerializeObject(new { hero.isUnlocked }));
    }
}
