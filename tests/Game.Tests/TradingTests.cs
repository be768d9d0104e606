/*
 * Plays the trading game through the harness by starting a life, clicking UI items, advancing
 * EngineLoop time and matching "path: text" lines from the screen dump. Every test reads and
 * writes the static MainGamePanel.playerData and marketItems, which is why the assembly disables
 * parallel test runs. The tests check buying, selling, the yearly market roll, warehouse tiers,
 * saving, land income and the coin effect.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TradingTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test reboots and reseeds Random with 1
    /// and gets the same market roll.
    /// </summary>
    public TradingTests()
    {
        Harness.Boot();
        UnityEngine.Random.InitState(1);
    }

    static MarketItemUI Good(MainGamePanel main, int index)
    {
        return main.MarketItemRoot.GetChild(index).GetComponent<MarketItemUI>();
    }

    /// <summary>
    /// Returns the last warehouse row, which the tests treat as the row for the item added most
    /// recently.
    /// </summary>
    static OwnItemUI Row(MainGamePanel main)
    {
        return main.ownItemRoot.GetChild(main.ownItemRoot.childCount - 1).GetComponent<OwnItemUI>();
    }

    [Fact]
    public void BuyingGoodsFillsTheWarehouseRow()
    {
        MainGamePanel main = Harness.StartLife();
        MarketItemUI good = Good(main, 0);
        // Eight units plus 1 of change makes the maximum exactly 8. After buying half, the cash
        // left is 4 × price + 1.
        MainGamePanel.playerData.cashMoney = good.currentPrice * 8 + 1;
        BuyTipPanel buy = Harness.Panel<BuyTipPanel>();

        good.Click();
        EngineLoop.Run(0.5f);
        Assert.Contains("/maxTipText: 最多可购买8个" + good.nameText.text, Harness.Screen());
        Assert.Equal(1, buy.slider.value);
        buy.slider.value = 0.5f;
        buy.Buy();
        EngineLoop.Run(1.5f);

        Assert.False(buy.gameObject.activeSelf);
        Assert.Equal(good.currentPrice * 4 + 1, MainGamePanel.playerData.cashMoney);
        string screen = Harness.Screen();
        Assert.Contains("ItemItem(Clone)/nameText/nameText: " + good.nameText.text, screen);
        Assert.Contains("ItemItem(Clone)/priceText/priceText: " + good.currentPrice, screen);
        Assert.Contains("ItemItem(Clone)/num/num: 4", screen);
        Assert.Contains("/currentCash: " + (good.currentPrice * 4 + 1), screen);
        // Four units take four of the 100 slots of the starting warehouse.
        Assert.Contains("/StoreCount: (4/100)", screen);

        // No cash: nothing to buy, the slider locked.
        MainGamePanel.playerData.cashMoney = 0;
        Good(main, 1).Click();
        Assert.Equal("最多可购买0个" + Good(main, 1).nameText.text, buy.maxTipText.text);
        Assert.Equal(0, buy.slider.value);
        Assert.False(buy.slider.interactable);
        Assert.Equal("0", buy.currentText.text);

        // A full warehouse offers more space instead.
        MainGamePanel.playerData.maxMarketCount = 4;
        Good(main, 1).Click();
        EngineLoop.Run(0.5f);
        Assert.Contains("仓库 +20！", Harness.Panel<ADPanel>().desc.text);
        Assert.True(Harness.Panel<ADPanel>().gameObject.activeSelf);
    }

    [Fact]
    public void SellingGoodsPaysTheMarketPrice()
    {
        MainGamePanel main = Harness.StartLife();
        MarketItem market = MainGamePanel.marketItems.Values.First();
        int id = market._shopItemData.ID;
        // Buying 7 units at 10 under the market price makes the expected profit 7 × 10 = 70.
        MainGamePanel.playerData.Buy(id, market.price - 10, 7);
        decimal cash = MainGamePanel.playerData.cashMoney;
        SellTipPanel sell = Harness.Panel<SellTipPanel>();

        Row(main).Click();
        EngineLoop.Run(0.5f);
        Assert.Contains("/sellText: 卖出可获得" + market.price * 7, Harness.Screen());
        Assert.Contains("/sellOwnText: 卖出可盈利70", Harness.Screen());
        // Half of 7 shows 3, so the count does not round 3.5 up.
        sell.slider.value = 0.5f;
        Assert.Equal("3", sell.currentText.text);
        Assert.Equal("卖出可获得" + market.price * 3, sell.sellText.text);
        sell.Buy();
        EngineLoop.Run(1.5f);

        Assert.Equal(cash + market.price * 3, MainGamePanel.playerData.cashMoney);
        Assert.Contains("ItemItem(Clone)/num/num: 4", Harness.Screen());
        // Reopening the prompt and selling at its opening slider position sells the remaining 4,
        // which empties ownItems and removes the row.
        Row(main).Click();
        EngineLoop.Run(0.5f);
        sell.Buy();
        EngineLoop.Run(0.5f);
        Assert.Empty(MainGamePanel.playerData.ownItems);
        Assert.DoesNotContain("ItemItem(Clone)", Harness.Screen());

        // A good not on this year's market finds no buyer.
        int absent = Tables.GetRow<shopItemData>(Enumerable.Range(0, 10).First(i => !MainGamePanel.marketItems.ContainsKey(1001 + i))).ID;
        MainGamePanel.playerData.Buy(absent, 10, 1);
        // One step lets the new warehouse row appear before Row picks it.
        EngineLoop.Step();
        Row(main).Click();
        EngineLoop.Run(0.5f);
        Assert.Contains("TipPanel(Clone)/descTip/descTip: 市场没有这种需求", Harness.Screen());
    }

    [Fact]
    public void NextYearRollsTheMarketAndEndsAtSeventy()
    {
        MainGamePanel main = Harness.StartLife();

        // One year moves the age from 20 to 21, rebuilds the 6 market goods and shows the market
        // notice.
        main.NextYear();
        EngineLoop.Run(1);
        string screen = Harness.Screen();
        Assert.Contains("/currentAge: 21/70", screen);
        Assert.Equal(6, main.MarketItemRoot.childCount);
        Assert.Equal(6, MainGamePanel.marketItems.Count);
        Assert.Contains("MarketTipPanel(Clone)/text/text: ", screen);

        // At age 70 the next year ends the life and shows the ADPanel ending text instead of
        // rolling the market.
        MainGamePanel.playerData.currentAge = 70;
        main.NextYear();
        EngineLoop.Run(0.5f);
        Assert.Contains("ADPanel(Clone)/desc/desc: 国王邀请全国70岁以上的老人", Harness.Screen());
    }

    [Fact]
    public void WarehouseSpaceIsBoughtByTierOrByAd()
    {
        MainGamePanel main = Harness.StartLife();
        BuyMarketPanel panel = Harness.Panel<BuyMarketPanel>();

        // Cash short of the whole tier: as many slots as 100000 buys at 10000.
        main.OpenAddMarketPanel();
        EngineLoop.Run(0.5f);
        Assert.Equal("10", panel.currentText.text);
        Assert.Equal("需要消耗现金100000", panel.costText.text);
        panel.slider.value = 0.5f;
        Assert.Equal("需要消耗现金50000", panel.costText.text);
        panel.Buy();
        EngineLoop.Run(2.5f);
        Assert.Equal(50000, MainGamePanel.playerData.cashMoney);
        Assert.Contains("/StoreCount: (0/105)", Harness.Screen());

        // Enough cash: up to the next hundred.
        MainGamePanel.playerData.cashMoney = 10000000;
        main.OpenAddMarketPanel();
        EngineLoop.Run(0.5f);
        Assert.Equal("95", panel.currentText.text);
        panel.Buy();
        EngineLoop.Run(0.5f);
        Assert.Equal(200, MainGamePanel.playerData.maxMarketCount);
        Assert.Equal(10000000 - 950000, MainGamePanel.playerData.cashMoney);

        main.OpenAddMarketPanel();
        EngineLoop.Run(0.5f);
        // The free add gives 20 slots, taking 200 to 220, and closes the panel.
        panel.FreeAdd();
        EngineLoop.Run(2.5f);
        Assert.Contains("/StoreCount: (0/220)", Harness.Screen());
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void ASavedLifeLoadsOnTheNextStartUntilDeleted()
    {
        // A unique temporary prefs file isolates this save from other runs, and the finally block
        // removes it.
        string prefs = Path.Combine(Path.GetTempPath(), "trading-" + Guid.NewGuid() + ".json");
        try
        {
            Harness.Boot(prefs);
            MainGamePanel main = Harness.StartLife();
            main.NextYear();
            MainGamePanel.playerData.Buy(1003, 77, 5);
            main.SaveData();
            EngineLoop.Run(0.5f);
            Assert.Contains("TipPanel(Clone)/descTip/descTip: 存档成功！", Harness.Screen());

            // Booting again on the same file acts as the next start: it restores age 21, the cash
            // left after paying 77 × 5 and the 5 stored units.
            Harness.Boot(prefs);
            Harness.StartLife();
            string screen = Harness.Screen();
            Assert.Contains("/currentAge: 21/70", screen);
            Assert.Contains("/currentCash: " + (100000 - 77 * 5), screen);
            Assert.Contains("ItemItem(Clone)/num/num: 5", screen);

            // After the save is deleted, the next start begins a fresh life at age 20.
            MainGamePanel.DeleteData();
            Harness.Boot(prefs);
            Harness.StartLife();
            Assert.Contains("/currentAge: 20/70", Harness.Screen());
        }
        finally
        {
            File.Delete(prefs);
        }
    }

    [Fact]
    public void ChangePageShowsOnlyThatPage()
    {
        MainGamePanel main = Harness.StartLife();
        main.ChangePage(2);
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, main.page.Count).Where(i => main.page[i].activeSelf));
    }

    [Fact]
    public void SpaceAddsAMillionAndEscapeQuits()
    {
        MainGamePanel main = Harness.StartLife();
        // Space adds 1000000 to the starting 100000 and updates the cash label.
        EngineLoop.Press(KeyCode.Space);
        EngineLoop.Run(1.5f);
        Assert.Equal(1100000, MainGamePanel.playerData.cashMoney);
        Assert.Equal("1100000", main.currentCash.text);

        bool quit = false;
        // The handler records the quit event and is detached straight after, so later tests are
        // not affected.
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        EngineLoop.Press(KeyCode.Escape);
        EngineLoop.Step();
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void CoinBurstFliesIconsToTheTargetAndRemovesThem()
    {
        MainGamePanel main = Harness.StartLife();
        CurrencyEffect effect = main.coinCurrencyEffect;
        effect.targetPos.position = new Vector3(100, 900, 0);

        // A burst worth 100 spawns 10 icons, all starting at (540, 200).
        CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, Vector3.zero);
        Transform[] coins = Enumerable.Range(0, effect.EffectRoot.childCount).Select(i => effect.EffectRoot.GetChild(i)).ToArray();
        Assert.Equal(10, coins.Length);
        Assert.All(coins, c => Assert.Equal(new Vector3(540, 200, 0), c.position));
        EngineLoop.Run(0.3f);
        // After 0.3 seconds every icon is still within 210 units of its start.
        Assert.All(coins, c => Assert.InRange(Vector3.Distance(c.position, new Vector3(540, 200, 0)), 0, 210));
        EngineLoop.Run(1.2f);
        Assert.Equal(0, effect.EffectRoot.childCount);
        // The Unity equality operator reports destroyed objects as null.
        Assert.All(coins, c => Assert.True(c == null));
        // Each removed icon ended its flight on the target.
        Assert.All(coins, c => Assert.Equal(new Vector3(100, 900, 0), c.position));
    }

    [Fact]
    public void GoodsRules()
    {
        MainGamePanel main = Harness.StartLife();
        PlayerData data = MainGamePanel.playerData;

        // The average price is truncated: 100 + 2 × 101 over 3 is 100.67, kept as 100.
        data.Buy(1001, 100, 1);
        data.Buy(1001, 101, 2);
        Assert.Equal(100, data.ownItems[1001].itemPrice);
        Assert.Equal(3, data.ownItems[1001].itemNum);

        // Every unit takes a slot, and the buy prompt offers no more than the free space.
        data.Buy(1002, 1, 90);
        Assert.Equal(7, data.GetLeftSpace());
        data.cashMoney = 100000000;
        Good(main, 0).Click();
        Assert.Equal("最多可购买7个" + Good(main, 0).nameText.text, Harness.Panel<BuyTipPanel>().maxTipText.text);

        // Sale proceeds are rounded to whole money: 3 × 12.5 = 37.5 pays 38.
        MainGamePanel.marketItems[1001] = new MarketItem(Tables.Find<shopItemData>(1001)) { price = 12.5m };
        decimal cash = data.cashMoney;
        data.Sell(1001, 3);
        Assert.Equal(cash + 38, data.cashMoney);
        // Selling every unit removes the item from ownItems instead of leaving a zero count.
        Assert.False(data.ownItems.ContainsKey(1001));
    }

    [Fact]
    public void WarehouseTierPrices()
    {
        BuyMarketPanel panel = Harness.Panel<BuyMarketPanel>();
        // Prices depend on the current capacity, and a capacity under 100 costs nothing.
        Assert.Equal(0, panel.GetCurrentPrice(99));
        Assert.Equal(10000, panel.GetCurrentPrice(100));
        Assert.Equal(20000, panel.GetCurrentPrice(250));
        Assert.Equal(320000, panel.GetCurrentPrice(699));
        Assert.Equal(2560000, panel.GetCurrentPrice(1500));
    }

    [Fact]
    public void LandRules()
    {
        UnityEngine.Random.InitState(3);
        MainGamePanel main = Harness.StartLife();
        PlayerData data = MainGamePanel.playerData;
        LandTable pasture = Tables.Find<LandTable>(2002);

        // Prices drift within the table's rates and never fall under base × min rate.
        double before = data.landPrices[2002];
        // A farm price of 1 is under the floor, and the next year lifts it to the base of 500 ×
        // the minimum rate of 0.5 = 250.
        data.landPrices[2001] = 1;
        data.ownLands[2002] = new OwnLand(2002, 2000, 10, 20);
        decimal cash = data.cashMoney;
        main.NextYear();
        Assert.Equal(500 * 0.5, data.landPrices[2001]);
        Assert.InRange(data.landPrices[2002], before * (1 + pasture.flowMin) - 0.01, before * (1 + pasture.flowMax) + 0.01);

        // Land pays once its years (2 for the pasture) have passed, from last year's price.
        Assert.Equal(cash, data.cashMoney);
        double price = data.landPrices[2002];
        main.NextYear();
        EngineLoop.Run(0.5f);
        // Income is last year's price × 10 × the tax rate, rounded to a whole amount through F0
        // formatting.
        decimal income = decimal.Parse((price * 10 * pasture.taxRate).ToString("F0"));
        Assert.Equal(cash + income, data.cashMoney);
        Assert.Contains("TipPanel(Clone)/descTip/descTip: 河畔牧场领地生产获得" + income.ToString("N0"), Harness.Screen());

        // Specials: the farm adds warehouse space. Two lands each pay from their own last price.
        data.ownLands.Clear();
        data.ownLands[2001] = new OwnLand(2001, 500, 100, 20);
        data.ownLands[2002] = new OwnLand(2002, 2000, 10, 20);
        cash = data.cashMoney;
        double farm = data.landPrices[2001];
        price = data.landPrices[2002];
        main.NextYear();
        // The farm adds 20 slots to the starting 100.
        Assert.Equal(120, data.maxMarketCount);
        // The farm pays its own last price × 100 × 0.1 and the pasture pays as before, each part
        // rounded separately.
        Assert.Equal(cash + decimal.Parse((farm * 100 * 0.1).ToString("F0")) + decimal.Parse((price * 10 * pasture.taxRate).ToString("F0")), data.cashMoney);
    }
}
