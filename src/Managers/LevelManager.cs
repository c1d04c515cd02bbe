using System;
using Ragdoll.Settings;

namespace UnityEngine.UI.Extensions.Managers
{
    /// <summary>
    /// The menu's way into a match: its play buttons call PlayGame.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// 1 plays with a bot, 2 online.
        /// </summary>
        public static Action<int> onPlayGame;
        public GameObject searchPanel;

        public void PlayGame(int index)
        {
            StaticSettings.IsThisGameThisBot = index == 1;
            searchPanel.SetActive(index == 2);
            onPlayGame?.Invoke(index);
        }

        /// <summary>
        /// Ends the search; toMenu goes back to the menu.
        /// </summary>
        public void Cansel(bool toMenu)
        {
            PlayerGlobalSettings.Instance.isFromPvp = false;
            searchPanel.SetActive(false);
            if (toMenu)
            {
                SceneManagement.SceneManager.LoadScene("Menu");
            }
        }
    }
}
