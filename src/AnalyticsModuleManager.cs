using UnityEngine;

/// <summary>
/// The analytics modules of the game.
/// </summary>
public class AnalyticsModuleManager : MonoBehaviour
{
    public static AnalyticsModuleManager instance;
    internal DevToDevModule devToDev = new DevToDevModule();

    void Awake()
    {
        instance = this;
    }
}
