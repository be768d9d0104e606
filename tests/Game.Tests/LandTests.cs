/*
 * Tests buying, trading and describing lands on a fresh life for each fact. Handlers are called
 * through Tap, which also runs one second of engine time so that panels settle and the land rows
 * rebuild. Rows are read by their child index under landItemRoot, with row 0 being land 2001. The
 * cash and holding figures are traced from unit prices times sizes.
 */
using UnityEngine;
using Xunit;

public class LandTests
{
    /// <summary>
    /// The trading panel from StartLife. It holds landItemRoot and InitLandItem, which rebuilds the
    /// rows.
    /// </summary>
    MainGamePanel main;

    public LandTests()
    {
        Harness.Boot();
        main = Harness.StartLife();
    }

    // The rows in table order (2001 first); a frame must pass after a rebuild for the old rows to go.
    LandItem Row(int i)
    {
        return main.landItemRoot.GetChild(i).GetComponent<LandItem>();
    }

    void Tap(System.Action handler)
    {
        handler();
        EngineLoop.Run(1);
    }

    /// <summary>
    /// Opens the row's buy panel and confirms it. Either the land is bought or a refusal appears in
    /// TipPanel.
    /// </summary>
    void BuyFirst(int row)
    {
        Tap(Row(row).CreateBtnClick);
        Tap(Harness.Panel<BuyLandPanel>().OnBuyLandBtnClick);
    }

    [Fact]
    public void BuyTheFirstLand()
    {
        Assert.Equal("官职为1时\n解锁", Row(1).LockedTips.text);
        Assert.True(Row(1).LockedLandObj.activeSelf);
        Tap(Row(0).CreateBtnClick);
        BuyLandPanel panel = Harness.Panel<BuyLandPanel>();
        Assert.Equal("城郊农田", panel.LandName.text);
        // A first size of 100 costing 50000 makes a unit price of 500, which the row later shows
        // as 500.00.
        Assert.Equal("100", panel.buyNumbers.text);
        Assert.Equal("初次购买领地必须花费50,000", panel.tips1.text);
        Assert.Equal("预计1年后开始盈利，盈利率为10%", panel.tips2.text);

        Tap(panel.OnBuyLandBtnClick);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(50000m, MainGamePanel.playerData.cashMoney);
        Assert.Contains("/currentCash: 50000", Harness.Screen());
        Assert.True(Row(0).BuyAndSellObj.activeSelf);
        Assert.Equal("100", Row(0).hold.text);
        Assert.Equal("500.00", Row(0).cost.text);
    }

    [Fact]
    public void BuyingTheFirstLandRefusesLowRankNoMoneyAndASecondLand()
    {
        TipPanel tip = Harness.Panel<TipPanel>();
        // Row 1 needs official rank 1, and 49999 falls one short of the 50000 price.
        BuyFirst(1);
        Assert.Equal("官职等级不足", tip.descTip.text);
        MainGamePanel.playerData.cashMoney = 49999;
        BuyFirst(0);
        Assert.Equal("资金不足", tip.descTip.text);
        MainGamePanel.playerData.cashMoney = 100000;
        BuyFirst(0);
        // The rows are rebuilt after the rank change, and a frame must pass before row 1 unlocks.
        MainGamePanel.playerData.Official = 1;
        main.InitLandItem();
        EngineLoop.Run(1);
        BuyFirst(1);
        Assert.Equal("已经有一块领地了", tip.descTip.text);
        // Only the first purchase was charged. The refused second land left cash and the land
        // count unchanged.
        Assert.Equal(50000m, MainGamePanel.playerData.cashMoney);
        Assert.Single(MainGamePanel.playerData.ownLands);
    }

    [Fact]
    public void TradeLand()
    {
        BuyFirst(0);
        Tap(Row(0).BuyLand);
        LandExchangePanel panel = Harness.Panel<LandExchangePanel>();
        Assert.Equal("投资", panel.exchangeType.text);
        // 50000 of cash at 500 per unit buys at most 100 units. Half the slider is 50 units for
        // 25000.
        Assert.Equal("最多可以买100平方", panel.tips.text);
        panel.slider.value = 0.5f;
        Assert.Equal("购买50平方,需要花费25,000", panel.tips.text);
        Tap(panel.OnExchangeBtnClick);
        Assert.Equal(25000m, MainGamePanel.playerData.cashMoney);
        Assert.Equal("150", Row(0).hold.text);

        // Cash under one unit's price: nothing to buy, and the slider still answers.
        MainGamePanel.playerData.cashMoney = 100;
        Tap(Row(0).BuyLand);
        Assert.Equal("最多可以买0平方", panel.tips.text);
        panel.slider.value = 0.5f;
        Assert.Equal("购买0平方,需要花费0", panel.tips.text);
        Tap(panel.OnExit);
        MainGamePanel.playerData.cashMoney = 25000;

        Tap(Row(0).SellLand);
        Assert.Equal("卖出", panel.exchangeType.text);
        // The sell panel starts at the full holding of 150.
        Assert.Equal("150", panel.buyNumber.text);
        Tap(panel.OnExchangeBtnClick);
        // 25000 + 150 × 500 = 100000. Selling everything removes the land and returns the row to
        // its buy state.
        Assert.Equal(100000m, MainGamePanel.playerData.cashMoney);
        Assert.Empty(MainGamePanel.playerData.ownLands);
        Assert.True(Row(0).CreateLandObj.activeSelf);
        Assert.False(Row(0).BuyAndSellObj.activeSelf);
    }

    [Fact]
    public void LandInfo()
    {
        Tap(Row(2).OnIconInfomationClick);
        GameTipPanel panel = Harness.Panel<GameTipPanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("山间茶园", panel.cityName.text);
        Assert.Equal("云雾缭绕的茶园，每年都能收获一批茶叶。", panel.cityInfo.text);

        // A destroyed panel is loaded anew on its next use.
        Object.Destroy(panel.gameObject);
        // One frame lets the destroy take effect, so the next Panel call loads a new GameTipPanel.
        EngineLoop.Step();
        Tap(Row(0).OnIconInfomationClick);
        Assert.Equal("城郊农田", Harness.Panel<GameTipPanel>().cityName.text);
    }

    [Fact]
    public void FirstPriceIsRoundedAndSalesShowSignedProfitAndKeepCostInProportion()
    {
        // First price = price × first size; cash falls by it rounded, the holding keeps it exact.
        MainGamePanel.playerData.landPrices[2001] = 500.006;
        BuyFirst(0);
        Assert.Equal(49999m, MainGamePanel.playerData.cashMoney);
        Assert.Equal(50000.6m, MainGamePanel.playerData.ownLands[2001].cost);

        // Replaces the holding with a cost of 90000 and 150 units.
        MainGamePanel.playerData.ownLands[2001] = new OwnLand(2001, 90000, 150, 20);
        MainGamePanel.playerData.landPrices[2001] = 700;
        Tap(Row(0).SellLand);
        LandExchangePanel panel = Harness.Panel<LandExchangePanel>();
        // 700 × 150 = 105000, minus the cost of 90000, is a profit of 15000.
        Assert.Equal("卖出可盈利15,000\n卖出可获得105,000", panel.tips.text);
        MainGamePanel.playerData.landPrices[2001] = 400;
        Tap(Row(0).SellLand);
        // 400 × 150 = 60000, a loss of 30000. A negative profit is shown as -30000, with no
        // grouping.
        Assert.Equal("卖出可盈利-30000\n卖出可获得60,000", panel.tips.text);
        panel.slider.value = 0.3f;
        Assert.Equal("45", panel.buyNumber.text);
        // 0.3 × 150 = 45 units for 18000. Their share of the cost is 90000 × 45 / 150 = 27000,
        // giving −9000.
        Assert.Equal("卖出可盈利-9000\n卖出可获得18,000", panel.tips.text);
        Tap(panel.OnExchangeBtnClick);
        Assert.Equal(49999m + 18000m, MainGamePanel.playerData.cashMoney);
        Assert.Equal(105, MainGamePanel.playerData.ownLands[2001].hold);
        // The remaining cost is 90000 × 105 / 150 = 63000, which over 105 units is 600.00 per
        // unit.
        Assert.Equal(63000m, MainGamePanel.playerData.ownLands[2001].cost);
        Assert.Equal("600.00", Row(0).cost.text);
    }
}
