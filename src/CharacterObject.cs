namespace UnityEngine.UI.Extensions.CharacterStore
{
    /// <summary>
    /// A hero of the character store.
    /// </summary>
    public class CharacterObject : ScriptableObject
    {
        public global::CharacterStore.HeroType characterType;
        public bool isUnlocked;
    }
}
