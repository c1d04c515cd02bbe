using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's ads.
/// </summary>
public class AdsModel : MonoBehaviour
{
    public static AdsModel Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows a rewarded video; onReward runs once it was watched to its end.
    /// </summary>
    public void ShowVideoForReward(Action onReward)
    {
        Advertisement.Show("rewardedVideo", new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    onReward();
                }
            }
        });
    }
}
