using UnityEngine;

namespace Ragdoll.Menu
{
    /// <summary>
    /// The main menu and its character store.
    /// </summary>
    public class Menu : MonoBehaviour
    {
        public CharacterStore store;
        public float cardWidth;

        public bool IsStoreActive()
        {
            return store.gameObject.activeInHierarchy;
        }

        /// <summary>Scrolls the store's cards to the selected hero.</summary>
        public void ScrollPosition()
        {
            store.transform.localPosition = new Vector3(-cardWidth * (int)PlayerGlobalSettings.Instance.selectedHero, 0, 0);
        }
    }
}
