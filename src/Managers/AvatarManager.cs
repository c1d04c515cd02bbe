using Photon.Pun;

namespace UnityEngine.UI.Extensions.Managers
{
    /// <summary>
    /// The heroes of the two players while they wait for the match: the local one first.
    /// </summary>
    public class AvatarManager : MonoBehaviour
    {
        public Text[] avatars;

        [PunRPC]
        public void SetAvatar(int actor, string hero)
        {
            Text avatar = avatars[GlobalController.instance.IsLocal(actor) ? 0 : 1];
            avatar.text = hero;
            avatar.gameObject.SetActive(true);
        }

        public global::CharacterStore.HeroType GetHeroType()
        {
            return PlayerGlobalSettings.Instance.GetCurrentType();
        }

        public void DisableAvatars()
        {
            foreach (Text avatar in avatars)
            {
                avatar.gameObject.SetActive(false);
            }
        }
    }
}
