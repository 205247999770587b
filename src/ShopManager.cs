/*
 * Runs the shop screen: it spends the coin balance kept in PlayerPrefs on thunder and crystal
 * slots, adds coins for watched rewarded ads, and sells coin packs, a level unlock and ad removal
 * through Unity IAP. Coin-priced buttons change PlayerPrefs directly through payCoins. Store
 * buttons call BuyProductID, whose result comes back later through the IStoreListener callbacks.
 * Start triggers InitializePurchasing, and OnInitialized then fills the static controller fields
 * that BuyProductID and RestorePurchases require. Update redraws the balance every frame, so any
 * change to the Coins key shows on screen without further calls.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class ShopManager : MonoBehaviour, IStoreListener
{
    public TextMeshProUGUI TotalCoins;
    /// <summary>
    /// Static, so the controller survives scene reloads and a later ShopManager's Start skips
    /// reinitialization; null until OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Product IDs registered in InitializePurchasing and matched by ordinal, case-sensitive
    /// comparison in ProcessPurchase, so each must equal the store's product ID exactly.
    /// </summary>
    public static string PRODUCT_COINS_LOW = "coins_low";
    public static string PRODUCT_COINS_MEDIUM = "coins_medium";
    public static string PRODUCT_COINS_HIGH = "coins_high";
    public static string PRODUCT_NEXT_LEVEL = "next_level";
    public static string PRODUCT_NO_ADS = "no_ads";

    /// <summary>
    /// Coin prices for filling one, two or all three slots of a pot, charged by the fill methods
    /// below.
    /// </summary>
    private int CoinsThunder1 = 50;
    private int CoinsThunder2 = 90;
    private int CoinsThunder3 = 120;
    private int CoinsCrystal1 = 50;
    private int CoinsCrystal2 = 90;
    private int CoinsCrystal3 = 120;

    /// <summary>
    /// Coins granted per consumable pack in ProcessPurchase, and per fully watched rewarded video
    /// in HandleShowResult.
    /// </summary>
    private int CoinsLow = 200;
    private int CoinsMedium = 400;
    private int CoinsHigh = 1000;
    private int CoinsRewardedVideo = 15;

    void Start()
    {
        ///////////////////////////////////////////////////////////  PlayerPrefs  ///////////////////////////////////////////////////////////////
        if (!PlayerPrefs.HasKey("Coins"))
        {
            // With no saved balance the display starts at zero.
            TotalCoins.text = "0";
        }
        else
        {
            TotalCoins.text = PlayerPrefs.GetInt("Coins").ToString();
        }
        
        // Only the first ShopManager to start, or one starting after a failed initialization, asks
        // the store to initialize.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    void Update()
    {
        /////////////////////////////////////////////////////////  Input  //////////////////////////////////////////////////////////////////
        if (Input.GetKeyDown("escape"))
        {
            SceneManager.LoadScene("LevelScene");
        }

        // Refreshed every frame, so purchases and ad rewards that arrive through callbacks appear
        // without explicit UI updates.
        TotalCoins.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    /// <summary>
    /// Fills the lowest empty thunder slot for 50 coins, in the order 1, 2, 3. Example: with 60
    /// coins and no flags set, the third branch charges 50, leaving 10, and sets Thunder1. With all
    /// three flags set, only the log runs.
    /// </summary>
    public void ButtonThunder1()
    {
        if (PlayerPrefs.GetInt("Thunder1") == 1 && PlayerPrefs.GetInt("Thunder2") == 1 && PlayerPrefs.GetInt("Thunder3") == 0)
        {
            if (payCoins(CoinsThunder1))
            {
                PlayerPrefs.SetInt("Thunder3", 1);
            }

        }
        else if (PlayerPrefs.GetInt("Thunder1") == 1 && PlayerPrefs.GetInt("Thunder2") == 0)
        {
            if (payCoins(CoinsThunder1))
            {
                PlayerPrefs.SetInt("Thunder2", 1);
            }
        }
        else if (PlayerPrefs.GetInt("Thunder1") == 0)
        {
            if (payCoins(CoinsThunder1))
            {
                PlayerPrefs.SetInt("Thunder1", 1);
            }
        }
        else
        {
            Debug.Log("Thunder pot is full");
        }
    }

    /// <summary>
    /// Fills two slots for 90 coins: slots 2 and 3 when only slot 1 is set, or slots 1 and 2 when
    /// both are empty. Any other state, such as slots 1 and 2 both set, only logs.
    /// </summary>
    public void ButtonThunder2()
    {
        if (PlayerPrefs.GetInt("Thunder1") == 1 && PlayerPrefs.GetInt("Thunder2") == 0 && PlayerPrefs.GetInt("Thunder3") == 0)
        {
            if (payCoins(CoinsThunder2))
            {
                PlayerPrefs.SetInt("Thunder2", 1);
                PlayerPrefs.SetInt("Thunder3", 1);
            }
        }
        else if (PlayerPrefs.GetInt("Thunder1") == 0 && PlayerPrefs.GetInt("Thunder2") == 0)
        {
            if (payCoins(CoinsThunder2))
            {
                PlayerPrefs.SetInt("Thunder1", 1);
                PlayerPrefs.SetInt("Thunder2", 1);
            }
        }
        else
        {
            Debug.Log("Thunder pot is full");
        }
    }
    /// <summary>
    /// Fills all three slots for 120 coins, but only when every slot is empty; in any other state
    /// the method changes nothing.
    /// </summary>
    public void ButtonThunder3()
    {
        if (PlayerPrefs.GetInt("Thunder1") == 0 && PlayerPrefs.GetInt("Thunder2") == 0 && PlayerPrefs.GetInt("Thunder3") == 0)
        {
            if (payCoins(CoinsThunder3))
            {
                PlayerPrefs.SetInt("Thunder1", 1);
                PlayerPrefs.SetInt("Thunder2", 1);
                PlayerPrefs.SetInt("Thunder3", 1);
            } else
            {
                Debug.Log("Thunder pot is full");
            }
        }
    }
    /// <summary>
    /// Same slot-filling rules as ButtonThunder1, applied to the Crystal flags and priced by
    /// CoinsCrystal1.
    /// </summary>
    public void ButtonCrystal1()
    {
        if (PlayerPrefs.GetInt("Crystal1") == 1 && PlayerPrefs.GetInt("Crystal2") == 1 && PlayerPrefs.GetInt("Crystal3") == 0)
        {
            if (payCoins(CoinsCrystal1))
            {
                PlayerPrefs.SetInt("Crystal3", 1);
            }

        }
        else if (PlayerPrefs.GetInt("Crystal1") == 1 && PlayerPrefs.GetInt("Crystal2") == 0)
        {
            if (payCoins(CoinsCrystal1))
            {
                PlayerPrefs.SetInt("Crystal2", 1);
            }
        }
        else if (PlayerPrefs.GetInt("Crystal1") == 0)
        {
            if (payCoins(CoinsCrystal1))
            {
                PlayerPrefs.SetInt("Crystal1", 1);
            }
        }
        else
        {
            Debug.Log("Crystal pot is full");
        }
    }

    /// <summary>
    /// Mirrors ButtonThunder2 for the Crystal flags at CoinsCrystal2.
    /// </summary>
    public void ButtonCrystal2()
    {       if (PlayerPrefs.GetInt("Crystal1") == 1 && PlayerPrefs.GetInt("Crystal2") == 0 && PlayerPrefs.GetInt("Crystal3") == 0)
        {
            if (payCoins(CoinsCrystal2))
            {
                PlayerPrefs.SetInt("Crystal2", 1);
                PlayerPrefs.SetInt("Crystal3", 1);
            }
        }
        else if (PlayerPrefs.GetInt("Crystal1") == 0 && PlayerPrefs.GetInt("Crystal2") == 0)
        {
            if (payCoins(CoinsCrystal2))
            {
                PlayerPrefs.SetInt("Crystal1", 1);
                PlayerPrefs.SetInt("Crystal2", 1);
            }
        }
        else
        {
            Debug.Log("Crystal pot is full");
        }
    }

    /// <summary>
    /// Mirrors ButtonThunder3: all three Crystal slots for CoinsCrystal3, only from an empty pot.
    /// </summary>
    public void ButtonCrystal3()
    {
        if (PlayerPrefs.GetInt("Crystal1") == 0 && PlayerPrefs.GetInt("Crystal2") == 0 && PlayerPrefs.GetInt("Crystal3") == 0)
        {
            if (payCoins(CoinsCrystal3))
            {
                PlayerPrefs.SetInt("Crystal1", 1);
                PlayerPrefs.SetInt("Crystal2", 1);
                PlayerPrefs.SetInt("Crystal3", 1);
            }
            else
            {
                Debug.Log("Crystal pot is full");
            }
        }
    }

    /// <summary>
    /// The coins arrive later, in ProcessPurchase, once the store confirms the purchase.
    /// </summary>
    public void ButtonMoneyLow()
    {
        BuyProductID(PRODUCT_COINS_LOW);
    }
    public void ButtonMoneyMedium()
    {
        BuyProductID(PRODUCT_COINS_MEDIUM);
    }
    public void ButtonMoneyHigh()
    {
        BuyProductID(PRODUCT_COINS_HIGH);
    }


    public void ButtonShowRewardedAd()
    {
        // Shows nothing if the placement is not ready; the reward is granted only from
        // HandleShowResult.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void ButtonUnlockLevel()
    {
        BuyProductID(PRODUCT_NEXT_LEVEL);
    }



    public void ButtonNoAds()
    {
        BuyProductID(PRODUCT_NO_ADS);
    }

    /// <summary>
    /// Deducts only after checkCoins passes, so the balance does not drop below zero here; callers
    /// set their slot flags only when this returns true.
    /// </summary>
    bool payCoins(int coinsToPay)
    {
        if (checkCoins(coinsToPay))
        {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - coinsToPay);
            return true;
        } else
        {
            return false;
        }
    }

    /// <summary>
    /// Allows spending the whole balance: 50 coins against a price of 50 passes. A missing Coins
    /// key reads as 0, so any positive price fails.
    /// </summary>
    bool checkCoins(int coinsToCheck)
    {
        if (PlayerPrefs.GetInt("Coins") >= coinsToCheck)
        {
            return true;
        }
        else
        {
            Debug.Log("Not enough coins");
            return false;
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a fully watched ad adds CoinsRewardedVideo (15) coins and saves; skipped or
            // failed ads grant nothing.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + CoinsRewardedVideo);
                PlayerPrefs.Save();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Coin packs are consumable so they can be bought repeatedly; the level unlock and ad
        // removal are non-consumable, so the store tracks them as owned and they can be restored.
        builder.AddProduct(PRODUCT_COINS_LOW, ProductType.Consumable);
        builder.AddProduct(PRODUCT_COINS_MEDIUM, ProductType.Consumable);
        builder.AddProduct(PRODUCT_COINS_HIGH, ProductType.Consumable);
        builder.AddProduct(PRODUCT_NEXT_LEVEL, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_NO_ADS, ProductType.NonConsumable);

        // Asynchronous: the result arrives through OnInitialized or OnInitializeFailed on this
        // object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both fields are set together in OnInitialized, so either being null means initialization
        // has not succeeded.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Only starts the purchase. The outcome arrives through ProcessPurchase on success or
    /// OnPurchaseFailed otherwise. Unknown or unavailable IDs and an uninitialized store only log.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases for Apple
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on iOS and macOS players; restored products are delivered
        // again through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer|| Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // Successful initialization
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Storing these statics is what lets IsInitialized return true for this and later
        // ShopManager instances.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    // Failed initialization
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Called by Unity IAP for each confirmed or restored purchase; the product ID chooses the
    /// reward.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COINS_LOW, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + CoinsLow);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COINS_MEDIUM, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + CoinsMedium);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COINS_HIGH, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + CoinsHigh);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NEXT_LEVEL, StringComparison.Ordinal))
        {
            // Unlocks Level1 through Level9, since i runs from 1 to 9.
            for(int i = 1; i < 10; i++)
            {
                PlayerPrefs.SetInt("Level"+i, 1);
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NO_ADS, StringComparison.Ordinal))
        {
            // Ad removal is recorded by storing 0 under ADSVideo.
            PlayerPrefs.SetInt("ADSVideo", 0);
        }
        else
        {
            Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Saved for every product, including unrecognized ones.
        PlayerPrefs.Save();
        // Complete tells the store the purchase is fully handled, so the reward must already be
        // granted before this return.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
