/*
 * Keeps the most recently awakened instance in a static field so other code can reach it, and
 * records whether the roulette is played with people once OnPlayWithPeople is called.
 */
using UnityEngine;

namespace Ragdoll.Roulette
{
    /// <summary>
    /// The roulette's game modes.
    /// </summary>
    public class RouletteModManager : MonoBehaviour
    {
        public static RouletteModManager instance;
        internal bool playingWithPeople;

        void Awake()
        {
            instance = this;
        }

        public void OnPlayWithPeople()
        {
            playingWithPeople = true;
        }
    }
}
