/*
 * Checks the shop screen. Coin totals are read from PlayerPrefs and refreshed while the screen is
 * open. Power-up packs spend coins to fill empty slots. Store products are all declined by the
 * stub store, and ProcessPurchase is called directly to check what each product grants.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : SceneTest
{
    /// <summary>
    /// Joins the three slot flags of a power-up, so "110" means slots 1 and 2 are held.
    /// </summary>
    static string Slots(string power) => string.Concat(Enumerable.Range(1, 3).Select(n => PlayerPrefs.GetInt(power + n)));

    [Fact]
    public void CoinsAreShownAndKeptCurrent()
    {
        PlayerPrefs.SetInt("Coins", 70);
        Player.Load("ShopScene");
        Assert.Equal("70", Find<ShopManager>().TotalCoins.text);
        PlayerPrefs.SetInt("Coins", 85);
        Run("wait 0.1");
        Assert.Equal("85", Find<ShopManager>().TotalCoins.text);
        Run("Escape");
        Assert.Equal("LevelScene", Player.Scene);
    }

    [Fact]
    public void ThunderPacksFillEmptySlotsForTheirPrice()
    {
        PlayerPrefs.SetInt("Coins", 49);
        Player.Load("ShopScene");
        Run("click Thunder1");
        // 49 coins are too few for Thunder1, so nothing changes.
        Assert.Equal(("000", 49), (Slots("Thunder"), PlayerPrefs.GetInt("Coins")));
        PlayerPrefs.SetInt("Coins", 330);
        Run("click Thunder3");
        // Thunder3 fills all three empty slots for 120 coins (330 − 210). With every slot full,
        // later clicks spend nothing.
        Assert.Equal(("111", 210), (Slots("Thunder"), PlayerPrefs.GetInt("Coins")));
        Run("click Thunder1", "click Thunder2", "click Thunder3");
        Assert.Equal(("111", 210), (Slots("Thunder"), PlayerPrefs.GetInt("Coins")));
        PlayerPrefs.SetInt("Thunder2", 0);
        PlayerPrefs.SetInt("Thunder3", 0);
        Run("click Thunder2");
        // With two slots empty, Thunder2 fills them for 90 (210 − 120). With one empty, Thunder1
        // costs 50 (120 − 70).
        Assert.Equal(("111", 120), (Slots("Thunder"), PlayerPrefs.GetInt("Coins")));
        PlayerPrefs.SetInt("Thunder3", 0);
        Run("click Thunder1");
        Assert.Equal(("111", 70), (Slots("Thunder"), PlayerPrefs.GetInt("Coins")));
    }

    [Fact]
    public void CrystalPacksFillEmptySlotsForTheirPrice()
    {
        PlayerPrefs.SetInt("Coins", 140);
        Player.Load("ShopScene");
        Run("click Crystal2", "click Crystal3");
        // Crystal2 fills slots 1 and 2 for 90 (140 − 50), and Crystal3 then buys nothing. Crystal1
        // fills slot 3 for the last 50.
        Assert.Equal(("110", 50), (Slots("Crystal"), PlayerPrefs.GetInt("Coins")));
        Run("click Crystal1");
        Assert.Equal(("111", 0), (Slots("Crystal"), PlayerPrefs.GetInt("Coins")));
    }

    [Fact]
    public void StoreAnswersUnpaidAndGrantsNothing()
    {
        Player.Load("ShopScene");
        string printed = Run("click CoinsLow", "click CoinsMedium", "click CoinsHigh", "click UnlockLevels", "click NoAds");
        // Each of the five products is expected to print one PaymentDeclined.
        Assert.Equal(5, printed.Split("PaymentDeclined").Length - 1);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
        Assert.False(PlayerPrefs.HasKey("Level2") || PlayerPrefs.HasKey("ADSVideo"));
        // The stub store's extension lookup yields no Apple extension, and Restore is expected to
        // print this instead of restoring.
        Assert.Contains("Not supported on this platform", Run("click Restore"));
    }

    [Fact]
    public void ProcessPurchaseGrantsEachProduct()
    {
        Player.Load("ShopScene");
        var shop = Find<ShopManager>();
        // ProcessPurchase is called by hand, because the stub store never calls it.
        void Buy(string id) => shop.ProcessPurchase(new PurchaseEventArgs(new Product { definition = new ProductDefinition { id = id } }));
        Buy(ShopManager.PRODUCT_COINS_LOW);
        Buy(ShopManager.PRODUCT_COINS_MEDIUM);
        Buy(ShopManager.PRODUCT_COINS_HIGH);
        // The three coin packs together grant 1600 coins.
        Assert.Equal(1600, PlayerPrefs.GetInt("Coins"));
        Buy(ShopManager.PRODUCT_NEXT_LEVEL);
        Assert.All(Enumerable.Range(1, 9), n => Assert.Equal(1, PlayerPrefs.GetInt("Level" + n)));
        Buy(ShopManager.PRODUCT_NO_ADS);
        Assert.Equal(0, PlayerPrefs.GetInt("ADSVideo"));
        // No-ads stores ADSVideo as 0 rather than removing the key.
        Assert.True(PlayerPrefs.HasKey("ADSVideo"));
    }

    [Fact]
    public void WatchedVideoGivesFifteenCoins()
    {
        Player.Load("ShopScene");
        Run("click Video");
        Assert.Equal(15, PlayerPrefs.GetInt("Coins"));
    }
}
