/*
 * Runs a sliding in-app purchase panel and applies what each store product grants. Start records
 * the panel's resting y, moves it off by its width and hides it. OpenShop and CloseShop slide it
 * between those two positions. Each Buy method receives a Unity IAP Product. If the device is
 * offline it closes the shop and shows the no-internet menu. Otherwise it logs the purchase,
 * animates the payout quantity of souls, and may set and save NoAds or Premium in
 * PlayerGlobalSettings.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class RealMoneyShop : MonoBehaviour
{
    public float animTime;

    public SLayout panelS;
    
    /// <summary>
    /// Resting y of the panel, read once in Start; both slide targets are built from it.
    /// </summary>
    private float startY;

    private SoulsHandler soulsHandler;
    private GameSettingsMenu gameSettingsMenu;
    
    private void Start()
    {
        soulsHandler = FindObjectOfType<SoulsHandler>();
        gameSettingsMenu = FindObjectOfType<GameSettingsMenu>();
        
        startY = panelS.position.y;
        // The hidden position is the resting y plus the panel's width, e.g. startY 0 and width 800
        // gives y 800.
        panelS.position += new Vector2(0, panelS.width);
        panelS.gameObject.SetActive(false);
    }

    public void BuySouls(Product product)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CloseShop();
            gameSettingsMenu?.OpenNoInternet();
            return;
        }
        
        ShopAnalytics(product);
        // The payout quantity is cast to int, so a fractional quantity such as 99.9 grants 99.
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
    }

    public void BuySoulsAndNoAds(Product product)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CloseShop();
            gameSettingsMenu?.OpenNoInternet();
            return;
        }
        
        ShopAnalytics(product);
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
        // The flag is saved at once, so NoAds is kept even if later steps return early.
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    public void BuySoulsNoAdsPremiumWeek(Product product)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CloseShop();
            gameSettingsMenu?.OpenNoInternet();
            return;
        }
        
        
        ShopAnalytics(product);
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    
        // BuyPremium checks connectivity again; if that check fails, souls and NoAds are already
        // applied but premium is not.
        BuyPremium(false);
    }

    public void BuySoulsNoAdsPremiumMonth(Product product)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CloseShop();
            gameSettingsMenu?.OpenNoInternet();
            return;
        }
        
        ShopAnalytics(product);
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    
        BuyPremium(true);
    }
    
    void BuyPremium(bool month)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CloseShop();
            gameSettingsMenu?.OpenNoInternet();
            return;
        }
        
        // Expiry is counted from the NTP time: false gives 7 days, true gives 30.
        if(!month)
            PlayerGlobalSettings.Instance.PremiumTime = TimeManager.NtpTime().AddDays(7);
        else
            PlayerGlobalSettings.Instance.PremiumTime = TimeManager.NtpTime().AddDays(30);
        PlayerGlobalSettings.Instance.Premium = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }
    
    void ShopAnalytics(Product product)
    {
        // Sends transaction id, product id, localized price and currency code, and does nothing
        // when there is no analytics instance.
        AnalyticsModuleManager.instance?.devToDev.LogIAP(product.transactionID, product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
    }

    public void OpenShop()
    {
        // While CustomMenu is below 5 the shop stays closed, with no sound or analytics.
        if(PlayerGlobalSettings.Instance.CustomMenu < 5)
            return;
        
        AudioManager.instance?.Click();
        AnalyticsModuleManager.instance?.devToDev.LogEnterShop();
        panelS.gameObject.SetActive(true);
        // Any running slide is stopped before the new one starts.
        if (panelS.isAnimating)
            panelS.CancelAnimations();
        panelS.Animate(animTime, () => panelS.position = new Vector2(panelS.position.x, startY), null);
    }

    public void CloseShop()
    {
        // Returns quietly when the panel is already hidden, so the offline paths can call this
        // even when the shop is closed.
        if (!panelS.gameObject.activeSelf)
            return;
        
        AudioManager.instance?.Click();
        if (panelS.isAnimating)
            panelS.CancelAnimations();
        // The panel is deactivated only in the completion callback, after it has slid off.
        panelS.Animate(animTime, () => panelS.position = new Vector2(panelS.position.x, startY + panelS.width), () => panelS.gameObject.SetActive(false));
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            CloseShop();
    }
}
