/*
 * Covers the treasure draws, exchange shops, gem purchases and paid offers through the game's UI.
 * Tests run under the shopper account, which has currency to spend, or under the spent account,
 * whose daily counts are used up. Draw waits for LuckyPanel's buttons to leave and come back so
 * that each draw has finished. Items reads the numbered reward labels sorted so that the check
 * ignores their order. Spent returns only after the used-up counts have loaded, so refusals are
 * tested against real limits rather than defaults.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// These are the expected names of a ten draw and a gold draw. Both sides are sorted before
    /// comparing, so order is ignored but duplicates still count.
    /// </summary>
    static readonly string[] TenItems = { "Coin", "Coin Pack", "Skill Point Pack", "Energy Potion", "Lucky Clover", "Hero Shard", "Fireball Shard", "Frost Shard", "Thunder Shard", "Meteor Shard" };
    static readonly string[] GoldenItems = { "Coin", "Energy Potion", "Lucky Clover", "Hero Shard", "Thunder Shard", "Meteor Shard" };

    // a draw: LuckyPanel opens the chest and shows the items one by one, then its buttons
    static void Draw(GameRun game, string button)
    {
        game.Click(button);
        // Waiting for the buttons to vanish first matters when drawing again from LuckyPanel: its
        // button group is already there, so a single wait would pass at once.
        game.Until(() => game.Find("LuckyPanel/buttongroup") == null);
        game.Until(() => game.Find("LuckyPanel/buttongroup") != null);
    }

    static string[] Items(GameRun game, string item, int count)
    {
        // Slots are numbered from 1; for example, count 10 reads GiftItem1/Label through
        // GiftItem10/Label.
        return Enumerable.Range(1, count).Select(i => game.Label("LuckyPanel/" + item + i + "/Label")).OrderBy(x => x).ToArray();
    }

    // the account whose free draws, energy purchases and shop refreshes of the day are used up (MainPanel loads them)
    static GameRun Spent()
    {
        GameRun game = new GameRun("spent").Start();
        // Reaching 5 bronze box purchases shows that MainPanel has loaded the day's counts.
        game.Until(() => UserData.instance.GetPurchaseCount("bronzebox") == 5);
        return game;
    }

    static bool Showing(GameRun game, string path, string text)
    {
        // Existence is checked first, so Label is not read from an object that has not appeared
        // yet.
        return game.Find(path) != null && game.Label(path) == text;
    }

    [Fact]
    public void J4_TreasureDrawsOnceAndTenTimesShowTheDrawnItems()
    {
        using (GameRun game = new GameRun("shopper").Start())
        {
            game.Click("MainPanel/Treasure");
            // A fresh day shows five free bronze draws with a zero countdown.
            Assert.Equal("Free 5 times today", game.Label("ShopPanel/freebronzelabel"));
            Assert.Equal("00:00:00", game.Label("ShopPanel/bronzefreetime"));
            // The daily goods fill in after the panel opens, so the test waits for the second
            // item's sprite.
            game.Until(() => game.Find("ShopPanel/daily_item2").GetComponent<UISprite>().spriteName == "icon_herofrag");
            // Holding on the weekly item shows its info, and releasing closes it.
            NGUIHost.Press(game.Find("ShopPanel/weekly_item"), true);
            Assert.Equal("Meteor Shard", game.Label("ItemInfoPanel/Name"));
            NGUIHost.Press(game.Find("ShopPanel/weekly_item"), false);
            Assert.Null(game.Find("ItemInfoPanel"));

            Draw(game, "ShopPanel/BronzeOnceButton");
            // A bronze draw shows one item and a cost of 10000.
            Assert.Equal("Fireball Shard", game.Label("LuckyPanel/GiftItem/Label"));
            Assert.Equal("10000", game.Label("LuckyPanel/CostIcon/Label"));
            game.Click("LuckyPanel/CommitButton");
            Assert.Null(game.Find("LuckyPanel"));

            Draw(game, "ShopPanel/GoldOnceButton");
            // A gold draw shows six items at a cost of 300.
            Assert.Equal(GoldenItems.OrderBy(x => x), Items(game, "GoldenItem", 6));
            Assert.Equal("300", game.Label("LuckyPanel/CostIcon/Label"));
            game.Click("LuckyPanel/CommitButton");

            Draw(game, "ShopPanel/SilverTenButton");
            Assert.Equal(TenItems.OrderBy(x => x), Items(game, "GiftItem", 10));
            // A silver ten draw costs 2488, and TenButton draws ten again from LuckyPanel itself.
            Assert.Equal("2488", game.Label("LuckyPanel/CostIcon/Label"));
            Draw(game, "LuckyPanel/TenButton");
            Assert.Equal(TenItems.OrderBy(x => x), Items(game, "GiftItem", 10));
        }
    }

    [Fact]
    public void J4_WithoutFreeDrawsLeftOrEnoughCoinAndGemsTheShopOffersToBuyThem()
    {
        using (GameRun game = Spent())
        {
            game.Click("MainPanel/Treasure");
            Assert.NotNull(game.Find("ShopPanel/nofreetime"));
            Assert.Null(game.Find("ShopPanel/bronzefreetime"));

            // A bronze draw without coins offers coin purchase, and OK opens that panel.
            game.Click("ShopPanel/BronzeOnceButton");
            Assert.Equal("Not enough coins. Buy coins?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            Assert.NotNull(game.Find("PurchaseCoinPanel"));
            game.Click("PurchaseCoinPanel/CloseBtn");

            game.Click("ShopPanel/GoldOnceButton");
            Assert.Equal("Not enough gems. Buy gems?", game.Label("NoticePanel/Label"));
            // After the gem refusal, a second passes without LuckyPanel opening.
            game.Wait(1);
            Assert.Null(game.Find("LuckyPanel"));
        }
    }

    [Fact]
    public void J5_ExchangeShopsBuyAndRefreshAndTheSoulstoneShopSells()
    {
        using (GameRun game = new GameRun("shopper").Start())
        {
            game.Click("MainPanel/Treasure");
            game.Click("ShopPanel/TabExchange");
            game.Until(() => Showing(game, "ShopExchange/20291/Name", "Fireball Shard"));
            Assert.Equal("100", game.Label("ShopExchange/20291/Cost"));
            Assert.Equal("2", game.Label("ShopExchange/20311/Count"));
            // Item 1003 already shows as sold out, and the balance is 1000 warrior coins.
            Assert.Equal("Sold out", game.Label("ShopExchange/1003/Cost"));
            Assert.Equal("1000", game.Label("ShopExchange/CurrencyCount"));
            Assert.Equal("icon_warriorcoin", game.Find("ShopExchange/CurrencyIcon").GetComponent<UISprite>().spriteName);

            game.Click("ShopExchange/20291");
            Assert.Equal("Fireball Shard", game.Label("ConfirmExchangePanel/Name"));
            Assert.Equal("100", game.Label("ConfirmExchangePanel/Cost"));
            // Buying for 100 marks the item sold out, and a second click is refused for the day.
            game.Click("ConfirmExchangePanel/ConfirmBuyBtn");
            game.Until(() => game.Label("ShopExchange/20291/Cost") == "Sold out");
            game.Click("ShopExchange/20291");
            Assert.Equal("No purchases left today.", game.Label("NoticePanel/Label"));

            game.Click("ShopExchange/RefreshButton");
            // A refresh costs 20 and raises the day's warriorshop count to 1, after which new
            // goods appear.
            Assert.Equal("20", game.Label("PurchasePanel/Cost"));
            Assert.Equal("Refresh the shop's goods?", game.Label("PurchasePanel/PurchaseContent"));
            game.Click("PurchasePanel/OKBtn");
            game.Until(() => Showing(game, "ShopExchange/20761/Name", "Thunder Shard"));
            Assert.Equal(1, UserData.instance.GetPurchaseCount("warriorshop"));

            game.Click("ShopExchange/TabGuildShop");
            game.Until(() => game.Find("IndicatorPanel") == null);
            // The guild tab switches the currency icon to devotion.
            Assert.Equal("icon_devotion", game.Find("ShopExchange/CurrencyIcon").GetComponent<UISprite>().spriteName);

            game.Click("ShopPanel/TabSkillRecycle");
            Assert.Null(game.Find("ShopExchange"));
            // The recycle tab replaces the exchange view and shows its own entries, priced at 50
            // here, with a balance of 1000.
            game.Until(() => Showing(game, "ShopSkillRecycle/2@20291/Cost", "50"));
            Assert.Equal("1000", game.Label("ShopSkillRecycle/CurrencyCount"));
            game.Click("ShopSkillRecycle/2@20291");
            Assert.Equal("Fireball Shard", game.Label("ConfirmExchangePanel/Name"));
            game.Click("ConfirmExchangePanel/ConfirmBuyBtn");
            // After the buy, the list is refilled. The Gold filter then keeps 4@20651 and hides
            // 2@20291 and 3@20761.
            game.Until(() => game.Find("IndicatorPanel") == null && game.Find("ShopSkillRecycle/4@20651") != null);
            game.Click("ShopSkillRecycle/Gold");
            game.Until(() => game.Find("ShopSkillRecycle/2@20291") == null && game.Find("ShopSkillRecycle/4@20651") != null);
            Assert.Null(game.Find("ShopSkillRecycle/3@20761"));

            game.Click("ShopPanel/TabTreasure");
            Assert.Null(game.Find("ShopSkillRecycle"));
            Assert.NotNull(game.Find("MenuPanel"));
        }
    }

    [Fact]
    public void J5_ShortOfCurrencyOrRefreshesOrLevelTheExchangeShopRefuses()
    {
        using (GameRun game = Spent())
        {
            game.Click("MainPanel/Treasure");
            game.Click("ShopPanel/TabExchange");
            game.Until(() => Showing(game, "ShopExchange/20291/Name", "Fireball Shard"));
            game.Click("ShopExchange/20291");
            // Without warrior coins the buy stops at a notice, before the confirm panel.
            Assert.Equal("Not enough warrior coins.", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("ConfirmExchangePanel"));
            game.Click("ShopExchange/RefreshButton");
            // Refresh is refused once the day's refreshes are spent, and the ladder tab is locked
            // below level 12.
            Assert.Equal("No purchases left today.", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("PurchasePanel"));
            game.Click("ShopExchange/TabLadderShop");
            Assert.Equal("Unlocks at level 12.", game.Label("NoticePanel/Label"));
        }
    }

    [Fact]
    public void J6_CoinSkillPointsAndEnergyBoughtWithGems()
    {
        using (GameRun game = new GameRun("shopper").Start())
        {
            game.Click("MenuPanel/CoinBtn");
            // The panel shows 20 gems for 15000, while the purchase result reads X1000.
            Assert.Equal("20", game.Label("PurchaseCoinPanel/OnceCost"));
            Assert.Equal("15000", game.Label("PurchaseCoinPanel/OnceTarget"));
            game.Click("PurchaseCoinPanel/BuyOnce");
            game.Until(() => Showing(game, "PurchaseCoinPanel/Result/CoinLabel", "X1000"));
            game.Click("PurchaseCoinPanel/CloseBtn");

            game.Click("MenuPanel/SkillPointBtn");
            Assert.Equal("1500", game.Label("PurchaseSkillPointPanel/OnceTarget"));
            game.Click("PurchaseSkillPointPanel/BuyOnce");
            game.Until(() => Showing(game, "PurchaseSkillPointPanel/Result/CoinLabel", "X100"));
            game.Click("PurchaseSkillPointPanel/CloseBtn");

            game.Click("MenuPanel/EnergyBtn");
            // Energy costs 50 gems for 60 energy. After OK, both panels close and no notice
            // follows.
            Assert.Equal("50", game.Label("PurchasePanel/Cost"));
            Assert.Equal("Buy 60 energy?", game.Label("PurchasePanel/PurchaseContent"));
            game.Click("PurchasePanel/OKBtn");
            game.Until(() => game.Find("IndicatorPanel") == null);
            Assert.Null(game.Find("PurchasePanel"));
            Assert.Null(game.Find("NoticePanel"));
        }
    }

    [Fact]
    public void J6_OverTheVIPLimitOrShortOfGemsThePurchaseIsRefused()
    {
        using (GameRun game = Spent())
        {
            game.Click("MenuPanel/EnergyBtn");
            // Two energy buys have used up the VIP limit for the day, and OK on that notice opens
            // the pay panel.
            Assert.Equal("You bought energy 2 times today. Raise your VIP level to buy more.", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("PurchasePanel"));
            game.Click("NoticePanel/OKBtn");
            Assert.NotNull(game.Find("PayPanel"));
            game.Click("PayPanel/CloseBtn");

            game.Click("MenuPanel/CoinBtn");
            game.Click("PurchaseCoinPanel/BuyOnce");
            // A coin purchase without gems is refused, and the coin panel closes.
            Assert.Equal("Not enough gems. Buy gems?", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("PurchaseCoinPanel"));
        }
    }

    [Fact]
    public void J7_PaidOffersGrantNothingUnpaidAndNoVIPRewardIsClaimable()
    {
        using (GameRun game = new GameRun("shopper").Start())
        {
            game.Click("MenuPanel/GemBtn");
            // The first-pay offer costs 6, and its buy leads to the pay panel's price list.
            Assert.Equal("6", game.Label("BuyAndGetPanel/Cost"));
            Assert.NotNull(game.Find("BuyAndGetPanel/FirstPay"));
            game.Click("BuyAndGetPanel/BuyButton");
            Assert.Equal("300", game.Label("PayPanel/Item6/paygem"));
            game.Click("PayPanel/Item3");
            game.Click("PayPanel/CloseBtn");

            game.Click("MainPanel/GiftPack");
            game.Click("GiftPackPanel/BuySaleGiftButton");
            Assert.Equal("Sale Pack", game.Label("BuyGiftPackPanel/Title"));
            Assert.Equal("6 yuan", game.Label("BuyGiftPackPanel/Cost"));
            game.Click("BuyGiftPackPanel/BuyButton");
            game.Click("GiftPackPanel/BuySkillGiftButton");
            Assert.Equal("Skill Pack", game.Label("BuyGiftPackPanel/Title"));
            game.Click("BuyGiftPackPanel/BuyButton");
            // Two seconds after both pack buys, nothing is granted: no item confirm appears and
            // gems and coins are unchanged.
            game.Wait(2);
            Assert.Null(game.Find("ItemConfirmPanel"));
            Assert.Equal(3000, UserData.instance.gem);
            Assert.Equal(100000, UserData.instance.coin);
            Assert.Equal("3000", game.Label("MenuPanel/Main_Str_gem"));
            game.Click("GiftPackPanel/CloseBtn");

            game.Click("MenuPanel/GemBtn");
            game.Click("PayPanel/PrivBtn");
            Assert.Equal("VIP1", game.Label("PrivGroup/PrivVIP"));
            Assert.NotNull(game.Find("GetGiftBtn/CanotGet"));
            // At VIP1 the gift button shows the can't-get mark, and its collider is disabled so it
            // cannot be clicked.
            Assert.False(game.Find("PayPanel/GetGiftBtn").GetComponent<BoxCollider>().enabled);
        }
    }
}
