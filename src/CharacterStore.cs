using UnityEngine;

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
}
