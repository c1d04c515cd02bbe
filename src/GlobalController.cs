using Photon.Pun;
using UnityEngine;

/// <summary>
/// One per game, kept across scene loads; holds the game settings asset.
/// </summary>
public class GlobalController : MonoBehaviour
{
    public static GlobalController instance;
    public GameSettings gameSettings;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Whether the actor is the local player.
    /// </summary>
    public bool IsLocal(int actor)
    {
        return PhotonNetwork.LocalPlayer.ActorNumber == actor;
    }
}
