/*
 * Fills one achievement panel from currentInfo and handles its three reward tiers. UpdatePanel is
 * the entry point: it sets the texts, sprites, overlays, prize labels, progress bars and buttons,
 * then caches a completion fraction for GetPercent. A claim pays the tier's coins and souls, sets
 * its got, claimed and more flags, saves the data and swaps in the claim-more button. Claim-more
 * plays a rewarded video whose callback pays again, clears the bonus flag and rebuilds the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the UI references for one reward tier. A copy of this struct still drives the same Unity
/// objects, because every field is a reference.
/// </summary>
[Serializable]
public struct AchievementTierPanel
{
    public Image tierIcon;
    public Text coinPrize;
    public Text soulsPrize;
    public Image progress;
    public Text totalPts;
    public Text pts;
    public Button claimButton;
    public Button claimMoreBut;
    public Image disabledBlock;

    /// <summary>
    /// Shows the normal claim button and hides the whole parent object of the claim-more button,
    /// not just that button.
    /// </summary>
    internal void SetClaimGO()
    {

        claimMoreBut.transform.parent.gameObject.SetActive(false);
        claimButton.gameObject.SetActive(true);
    }

    internal void SetClaimMoreGO()
    {
        claimMoreBut.transform.parent.gameObject.SetActive(true);
        claimButton.gameObject.SetActive(false);
    }

}

public class AchievementConstruct : MonoBehaviour
{
    public AchievementTierPanel tier1;
    public AchievementTierPanel tier2;
    public AchievementTierPanel tier3;

    public Image icon;
    public Text achName;
    public Text description;
    public ParticleSystem claim;

    /// <summary>
    /// Achievement on display; it must be assigned before UpdatePanel, and claims write their flags
    /// straight into it.
    /// </summary>
    internal AchievementInfo currentInfo;


    /// <summary>
    /// Both handlers are set from outside this class and must exist before any claim, since every
    /// payout calls them.
    /// </summary>
    internal CoinsHandler coinsHandler;
    internal SoulsHandler soulsHandler;


    private void SetImages()
    {
        SetMainImage();
        tier1.tierIcon.sprite = currentInfo.tier1Image;
        tier2.tierIcon.sprite = currentInfo.tier2Image;
        tier3.tierIcon.sprite = currentInfo.tier3Image;
    }

    /// <summary>
    /// Picks the big icon from the highest claimed tier. With tier 1 claimed and tier 2 not, it
    /// shows tier1Image; with nothing claimed, lockedImage.
    /// </summary>
    private void SetMainImage()
    {
        if (!currentInfo.t1claimed)
        {
            icon.sprite = currentInfo.lockedImage;
        }
        else if (currentInfo.t1claimed && !currentInfo.t2claimed)
        {
            icon.sprite = currentInfo.tier1Image;
        }
        else if (currentInfo.t2claimed && !currentInfo.t3claimed)
        {
            icon.sprite = currentInfo.tier2Image;
        }
        else if (currentInfo.t3claimed)
        {
            icon.sprite = currentInfo.tier3Image;
        }
    }
    /// <summary>
    /// Tier 1 is never covered; tiers 2 and 3 keep their overlay until their got flag is set.
    /// </summary>
    private void SetDisabled()
    {
        tier1.disabledBlock.enabled = false;
        if (!currentInfo.t2got)
        {
            tier2.disabledBlock.enabled = true;
        }
        else
        {
            tier2.disabledBlock.enabled = false;
        }
        if (!currentInfo.t3got)
        {
            tier3.disabledBlock.enabled = true;
        }
        else
        {
            tier3.disabledBlock.enabled = false;
        }
    }
    private void SetPrizes()
    {
        tier1.coinPrize.text = currentInfo.t1coins.ToString();
        tier2.coinPrize.text = currentInfo.t2coins.ToString();
        tier3.coinPrize.text = currentInfo.t3coins.ToString();

        tier1.soulsPrize.text = currentInfo.t1souls.ToString();
        tier2.soulsPrize.text = currentInfo.t2souls.ToString();
        tier3.soulsPrize.text = currentInfo.t3souls.ToString();
    }
    private void SetProgress()
    {
        // Tier 1 shows total points against its threshold, capped at full; at exactly the
        // threshold the else branch also gives a full bar.
        if (currentInfo.currentPoints > currentInfo.t1Pts)
        {
            tier1.totalPts.text = currentInfo.t1Pts + "/" + currentInfo.t1Pts;
            tier1.progress.fillAmount = 1; 
        }
        else
        {
            tier1.totalPts.text = currentInfo.currentPoints + "/" + currentInfo.t1Pts;
            tier1.progress.fillAmount = (float)currentInfo.currentPoints / currentInfo.t1Pts;
        }

        // Tiers 2 and 3 count only the points inside their own band, clamped between 0 and the
        // band width. With thresholds 10, 30 and 60 and 25 points, tier 2 shows 15/20 (fill 0.75)
        // and tier 3 clamps -5 to 0/30.
        float current2 = currentInfo.currentPoints - currentInfo.t1Pts;
        float segment2 = currentInfo.t2Pts - currentInfo.t1Pts;
        if(current2 < 0)
        {
            current2 = 0;
        }
        if(current2 > segment2)
        {
            current2 = segment2;
        }
        tier2.totalPts.text = current2 + "/" + segment2;
        tier2.progress.fillAmount = current2 / segment2;

        float current3 = currentInfo.currentPoints - currentInfo.t2Pts;
        float segment3 = currentInfo.t3Pts - currentInfo.t2Pts;
        if(current3 < 0)
        {
            current3 = 0;
        }
        if(current3 > segment3)
        {
            current3 = segment3;
        }
        tier3.totalPts.text = current3 + "/" + segment3;
        tier3.progress.fillAmount = current3 / segment3;
    }

    private void SetTier1Buttons()
    {
        // UpdatePanel runs again after every bonus claim, so the listeners are cleared first.
        // Without this, each rebuild would add another handler and one click would pay several
        // times.
        tier1.claimButton.onClick.RemoveAllListeners();
        tier1.claimMoreBut.onClick.RemoveAllListeners();

        // The delegates read tier1 and the prize amounts at click time, not when they are
        // attached.
        tier1.claimMoreBut.onClick.AddListener(delegate { SetClaimMore(tier1, currentInfo.t1coins, currentInfo.t1souls); });
        tier1.claimButton.onClick.AddListener(delegate { SetClaimButton(tier1, currentInfo.t1coins, currentInfo.t1souls); });
        // Starts from the claim layout. If the tier is not reached, the button is disabled and the
        // method returns; if reached but unclaimed, it is enabled; if claimed, it is disabled and
        // claim-more appears only while t1more is set.
        tier1.SetClaimGO();
        if (!currentInfo.t1got)
        {
            tier1.claimButton.interactable = false;
            return;
        }
        if (!currentInfo.t1claimed)
        {
            tier1.claimButton.interactable = true;
        }
        else
        {
            tier1.claimButton.interactable = false;
            if (currentInfo.t1more)
            {
                tier1.SetClaimMoreGO();
            }
        }
    }

    /// <summary>
    /// Same state rules as SetTier1Buttons, for tier 2 and its flags.
    /// </summary>
    private void SetTier2Buttons()
    {
        tier2.claimButton.onClick.RemoveAllListeners();
        tier2.claimMoreBut.onClick.RemoveAllListeners();

        tier2.claimMoreBut.onClick.AddListener(delegate { SetClaimMore(tier2, currentInfo.t2coins, currentInfo.t2souls); });
        tier2.claimButton.onClick.AddListener(delegate { SetClaimButton(tier2, currentInfo.t2coins, currentInfo.t2souls); });
        tier2.SetClaimGO();
        if (!currentInfo.t2got)
        {
            tier2.claimButton.interactable = false;
            return;
        }
        if (!currentInfo.t2claimed)
        {
            tier2.claimButton.interactable = true;
        }
        else
        {
            tier2.claimButton.interactable = false;
            if (currentInfo.t2more)
            {
                tier2.SetClaimMoreGO();
            }
        }
    }

    /// <summary>
    /// Same state rules as SetTier1Buttons, for tier 3 and its flags.
    /// </summary>
    private void SetTier3Buttons()
    {
        tier3.claimButton.onClick.RemoveAllListeners();
        tier3.claimMoreBut.onClick.RemoveAllListeners();

        tier3.claimMoreBut.onClick.AddListener(delegate { SetClaimMore(tier3, currentInfo.t3coins, currentInfo.t3souls); });
        tier3.claimButton.onClick.AddListener(delegate { SetClaimButton(tier3, currentInfo.t3coins, currentInfo.t3souls); });
        tier3.SetClaimGO();
        if (!currentInfo.t3got)
        {
            tier3.claimButton.interactable = false;
            return;
        }
        if (!currentInfo.t3claimed)
        {
            tier3.claimButton.interactable = true;
        }
        else
        {
            tier3.claimButton.interactable = false;
            if (currentInfo.t3more)
            {
                tier3.SetClaimMoreGO();
            }
        }
    }

    /// <summary>
    /// Rebuilds every part of the panel from currentInfo. AddPrize also calls it, so the buttons
    /// reflect a cleared bonus flag.
    /// </summary>
    internal void UpdatePanel()
    {
        achName.text = currentInfo.nameToDisplay;
        description.text = currentInfo.description;
        SetImages();
        SetDisabled();
        SetPrizes();
        SetProgress();
        SetTier1Buttons();
        SetTier2Buttons();
        SetTier3Buttons();
        SetPercent();
    }

    /// <summary>
    /// Cached by SetPercent; it stays 0 until UpdatePanel has run once.
    /// </summary>
    private float percent;

    /// <summary>
    /// Divides total points by the threshold of the lowest unclaimed tier, unclamped, so the result
    /// can pass 1 while a tier waits to be claimed. With tier 1 claimed, 25 points and t2Pts 30, it
    /// gives about 0.83; with all three claimed, it gives 1.
    /// </summary>
    private void SetPercent()
    {
        if (!currentInfo.t1claimed)
        {
            percent = (float)currentInfo.currentPoints / currentInfo.t1Pts;
            return;
        }
        if (currentInfo.t1claimed && !currentInfo.t2claimed)
        {
            percent = (float)currentInfo.currentPoints / currentInfo.t2Pts;
            return;
        }
        if (currentInfo.t1claimed && currentInfo.t2claimed && !currentInfo.t3claimed)
        {
            percent = (float)currentInfo.currentPoints / currentInfo.t3Pts;
            return;
        }
        else
        {
            percent = 1;
        }        
    }

    /// <summary>
    /// Pays the prize with sound and particles, then sets the flags only if that tier was
    /// unclaimed. The tier is identified by struct equality: the copy passed in matches the field
    /// it came from, since all its fields are equal.
    /// </summary>
    private void SetClaimButton(AchievementTierPanel tier, int coins, int souls)
    {
        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForAchievement);
        coinsHandler.AddCoinsAnimation(coins);
        soulsHandler.AddSoulsAnimation(souls);
        if (claim != null)
            claim.Play();
        if(tier.Equals(tier1) && !currentInfo.t1claimed)
        {
            AnalyticsModuleManager.instance?.devToDev.LogGetAchievement(currentInfo.index,1);
            currentInfo.t1got = true;
            currentInfo.t1claimed = true;
            currentInfo.t1more = true;
        }

        if(tier.Equals(tier2) && !currentInfo.t2claimed)
        {
            AnalyticsModuleManager.instance?.devToDev.LogGetAchievement(currentInfo.index, 2);
            currentInfo.t2got = true;
            currentInfo.t2claimed = true;
            currentInfo.t2more = true;
        }

        if(tier.Equals(tier3) && !currentInfo.t3claimed)
        {
            AnalyticsModuleManager.instance?.devToDev.LogGetAchievement(currentInfo.index,3);
            currentInfo.t3got = true;
            currentInfo.t3claimed = true;
            currentInfo.t3more = true;
        }
        // Saves the flags, refreshes the big icon and switches the pressed tier to claim-more
        // without a full rebuild.
        PlayFabStats.instance.SetUserAchievementData();
        SetMainImage();
        tier.SetClaimMoreGO();
    }

    /// <summary>
    /// AddPrize runs, with fromClaimMore set, inside the callback given to the rewarded-video call.
    /// </summary>
    private void SetClaimMore(AchievementTierPanel tier, int coins, int souls)
    {
        Action action = delegate { AddPrize(tier, coins,souls, true); };
        AdsModel.Instance.ShowVideoForReward(action);
    }

    /// <summary>
    /// Clears the matching tier's bonus flag, pays again and rebuilds; the tier then shows only a
    /// disabled claim button.
    /// </summary>
    private void AddPrize(AchievementTierPanel tier, int coins,int souls,bool fromClaimMore = false)
    {
        if (tier.Equals(tier1))
        {
            currentInfo.t1more = false;
        }
        if (tier.Equals(tier2))
        {
            currentInfo.t2more = false;
        }
        if (tier.Equals(tier3))
        {
            currentInfo.t3more = false;
        }

        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addRewardForAchievement);
        coinsHandler.AddCoinsAnimation(coins);
        soulsHandler.AddSoulsAnimation(souls);
        if (claim != null) claim.Play();

        UpdatePanel();
        if(fromClaimMore)
            AnalyticsModuleManager.instance?.devToDev.IncrementDPAchievements();

    }

    /// <summary>
    /// Returns the value cached by the last UpdatePanel, not a fresh calculation.
    /// </summary>
    public float GetPercent()
    {
        return percent;
    }


}
