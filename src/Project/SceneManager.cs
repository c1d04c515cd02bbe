using UnityEngine;

namespace Project.SceneManager
{
    public class SceneManager
    {
        /// <summary>
        /// The level of a bot match: one of the bot levels.
        /// </summary>
        public string GetLevel()
        {
            string[] levels = GlobalController.instance.gameSettings.botLevels;
            return levels[Random.Range(0, levels.Length)];
        }
    }
}
