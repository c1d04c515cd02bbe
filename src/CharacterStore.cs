using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

/// <summary>
/// The character store of the menu.
/// </summary>
public class CharacterStore : MonoBehaviour
{
    /// <summary>
    /// Heroes; each name is also the name of the hero's prefab in Resources.
    /// </summary>
    public enum HeroType
    {
        Man,
        Deadpool,
        WonderWoman,
        Witcher,
        Aquaman,
        Rick,
        Harley
    }

    public CharacterObject[] heroes;
    public GameObject[] locks;

    /// <summary>Each locked hero shows its lock.</summary>
    public void StoreInitialization()
    {
        for (int i = 0; i < heroes.Length; i++)
        {
            locks[i].SetActive(!heroes[i].isUnlocked);
        }
    }
}
