using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu offer: its button shows while it is available, and a bought pack is not.
/// </summary>
public class Pack : MonoBehaviour
{
    public Button packButton;
    public GameObject banner;

    void Start()
    {
        Abort();
        if (IsPackAvalable())
        {
            ShowButton();
        }
    }

    internal virtual void ShowButton()
    {
        packButton.gameObject.SetActive(true);
    }

    internal virtual void SetupButton(bool isButtonOn)
    {
        packButton.interactable = isButtonOn;
    }

    internal virtual bool IsPackAvalable()
    {
        return !PlayerGlobalSettings.Instance.IsStarterPurchased;
    }

    internal void OnBuyPack()
    {
        SetupButton(false);
    }

    internal void Abort()
    {
        packButton.gameObject.SetActive(false);
    }
}
