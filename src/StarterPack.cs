/*
 * Defines a starter-pack reward asset and the pack that grants it. StarterAsset stores souls,
 * coins, premium days and a hero, read through its getters. StarterPack opens its banner from the
 * pack button. BuyPack, called with the purchased store product, hands out the reward, saves the
 * player settings and character data, refreshes the store, logs the purchase and closes the
 * banner. Escape also closes the banner.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI.Extensions.CharacterStore;

[CreateAssetMenu(menuName = "Pack/Reward/Starter Pack")]
public class StarterAsset : ScriptableObject
{
    [SerializeField] private int SoulsToBuy;
    [SerializeField] private int CoinsToBuy;
    [SerializeField] private int premiumDays;
    [SerializeField] private CharacterObject HeroToBuy;

    internal int Souls()
    {
        return SoulsToBuy;
    }

    internal int Coins()
    {
        return CoinsToBuy;
    }

    internal int PremiumDays()
    {
        return premiumDays;
    }

    internal CharacterObject Hero()
    {
        return HeroToBuy;
    }

}

public class StarterPack : Pack
{
    [SerializeField] private StarterAsset reward;
    [SerializeField] private SoulsHandler sHandler;
    [SerializeField] private CoinsHandler cHandler;
    [SerializeField] private Ragdoll.Menu.Menu menu;

    internal override void ShowButton()
    {
        base.ShowButton();
        SetupButton(true);
    }

    internal override void SetupButton(bool isButtonOn)
    {
        base.SetupButton(isButtonOn);

        if (isButtonOn)
        {
            packButton.onClick.AddListener(() => { OpenBunner(); });
        }
    }

    internal override bool IsPackAvalable()
    {
        return base.IsPackAvalable();
    }

    internal void OpenBunner()
    {
        if (IsPackAvalable())
        {
            AudioManager.instance?.Click();
            banner.gameObject.SetActive(true);
        }
    }

    public void BuyPack(Product product)
    {
        OnBuyPack();

        // Handlers left unset in the inspector are looked up in the scene before they are used.
        if(sHandler == null)
        {
            sHandler = FindObjectOfType<SoulsHandler>();
        }
        if(cHandler == null)
        {
            cHandler = FindObjectOfType<CoinsHandler>();
        }

        sHandler.AddSoulsAnimation(reward.Souls(), false);
        cHandler.AddCoinsAnimation(reward.Coins(), false);

        PlayerGlobalSettings.Instance.IsStarterPurchased = true;
        PlayerGlobalSettings.Instance.Premium = true;
        // Premium expiry counts from TimeManager.NtpTime(); e.g. a 30-day reward expires 30 days
        // after the current network time.
        PlayerGlobalSettings.Instance.PremiumTime = TimeManager.NtpTime().AddDays(reward.PremiumDays());
        PlayerGlobalSettings.Instance.SaveToDefaultPath();

        reward.Hero().isUnlocked = true;
        LoadManager.SaveCharacterData(reward.Hero());

        Abort();
        menu?.store.StoreInitialization();

        // The store scroll position is reset only while the store is showing.
        if (menu != null && menu.IsStoreActive()) {
            menu?.ScrollPosition();
        }

        AnalyticsModuleManager.instance?.devToDev.
            LogBuyOffer(product.transactionID, 
                    product.definition.id, 
                    product.metadata.localizedPrice,
                    product.metadata.isoCurrencyCode);

        Close();
    }

    public void Close()
    {
        AudioManager.instance?.Click();
        banner.gameObject.SetActive(false);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }
}
