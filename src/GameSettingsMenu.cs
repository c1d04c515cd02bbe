using UnityEngine;

/// <summary>
/// The settings menu and its popups.
/// </summary>
public class GameSettingsMenu : MonoBehaviour
{
    public GameObject noInternetPopup;

    public void OpenNoInternet()
    {
        noInternetPopup.SetActive(true);
    }
}
