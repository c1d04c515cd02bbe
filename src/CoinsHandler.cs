using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin balance and its counter.
/// </summary>
public class CoinsHandler : MonoBehaviour
{
    public Text coinsText;
    public float countTime = 1f;

    void Start()
    {
        coinsText.text = PlayerGlobalSettings.Instance.Coins.ToString();
    }

    /// <summary>
    /// Adds to the balance and saves; the shown number counts up, or jumps when not animated.
    /// </summary>
    public void AddCoinsAnimation(int amount, bool animate = true)
    {
        int from = PlayerGlobalSettings.Instance.Coins;
        PlayerGlobalSettings.Instance.Coins += amount;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        StopAllCoroutines();
        StartCoroutine(CountUp(coinsText, from, PlayerGlobalSettings.Instance.Coins, animate ? countTime : 0));
    }

    internal static IEnumerator CountUp(Text text, int from, int to, float duration)
    {
        for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
        {
            text.text = ((int)Mathf.Lerp(from, to, t / duration)).ToString();
            yield return null;
        }
        text.text = to.ToString();
    }
}
