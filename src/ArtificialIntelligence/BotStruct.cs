/*
 * Pairs a hero type with a Bot prefab.
 */
using System;

namespace ArtificialIntelligence
{
    [Serializable]
    public class BotStruct
    {
        public CharacterStore.HeroType heroType;
        public Bot botPrefab;
    }
}
