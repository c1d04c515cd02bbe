/*
 * Sends the game's events to devtodev Analytics and holds no state of its own. Each method makes
 * its calls at once. Purchases are reported through RealPayment with the decimal price cast to
 * float. LogBuyOffer reports the payment as LogIAP does, then adds a "buy_offer" event carrying
 * the product id.
 */
using System.Collections.Generic;
using DevToDev;

/// <summary>
/// The game's events, sent to devtodev.
/// </summary>
public class DevToDevModule
{
    /// <summary>
    /// Sends the achievement index and tier as parameters of one "achievement" event.
    /// </summary>
    public void LogGetAchievement(int index, int tier)
    {
        Analytics.CustomEvent("achievement", new Dictionary<string, object> { ["index"] = index, ["tier"] = tier });
    }

    public void IncrementDPAchievements()
    {
        Analytics.CustomEvent("achievement_claim_more");
    }

    public void LogEnterShop()
    {
        Analytics.CustomEvent("enter_shop");
    }

    public void LogIAP(string transactionId, string productId, decimal price, string currency)
    {
        Analytics.RealPayment(transactionId, (float)price, productId, currency);
    }

    public void LogBuyOffer(string transactionId, string productId, decimal price, string currency)
    {
        Analytics.RealPayment(transactionId, (float)price, productId, currency);
        Analytics.CustomEvent("buy_offer", new Dictionary<string, object> { ["product"] = productId });
    }
}
