using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The soul balance and its counter.
/// </summary>
public class SoulsHandler : MonoBehaviour
{
    public Text soulsText;
    public float countTime = 1f;

    void Start()
    {
        soulsText.text = PlayerGlobalSettings.Instance.Souls.ToString();
    }

    /// <summary>
    /// Adds to the balance and saves; the shown number counts up, or jumps when not animated.
    /// </summary>
    public void AddSoulsAnimation(int amount, bool animate = true)
    {
        int from = PlayerGlobalSettings.Instance.Souls;
        PlayerGlobalSettings.Instance.Souls += amount;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        StopAllCoroutines();
        StartCoroutine(CoinsHandler.CountUp(soulsText, from, PlayerGlobalSettings.Instance.Souls, animate ? countTime : 0));
    }
}
