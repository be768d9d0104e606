/*
 * Checks the opening state of a new life and the static table lookups, after booting the shared
 * harness before each test. The first test reads the screen dump, a newline-separated list of
 * "path: text" lines, alongside the static market. The second counts rows per table type and
 * probes Find, FindRow and GetRow with present and absent keys.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    public StartTests()
    {
        Harness.Boot();
    }

    [Fact]
    public void NewLifeShowsTheTradingScreen()
    {
        Harness.StartLife();
        string screen = Harness.Screen();

        Assert.Contains("/currentAge: 20/70", screen);
        Assert.Contains("/currentCash: 100000", screen);
        Assert.Contains("/currentTotleMoney: 100000", screen);
        Assert.Contains("/ReputationText: 5", screen);
        Assert.Contains("/LevelText: 0", screen);
        Assert.Contains("/OfficialText: 0", screen);
        Assert.Contains("/adCount: 加钱(0/5)", screen);
        Assert.Contains("/StoreCount: (0/100)", screen);
        // Goods names are the text after ": " on the nameText lines, and all six must be distinct.
        string[] goods = screen.Split('\n').Where(l => l.Contains("/nameText: ")).Select(l => l.Split(": ")[1]).ToArray();
        Assert.Equal(6, goods.Distinct().Count());
        foreach (MarketItem item in MainGamePanel.marketItems.Values)
        {
            Assert.InRange(item.price, 1, 90000 * 5);
        }
        // Each LandTable row appears as exactly one landName line.
        Assert.Equal(Tables.GetRowCount<LandTable>(), screen.Split('\n').Count(l => l.Contains("/landName: ")));
        Assert.Contains("MarketTipPanel(Clone)/text/text: ", screen);
    }

    [Fact]
    public void TableLoaderLoadsTheTenTablesAndTablesAnswerMisses()
    {
        Assert.Equal(10, Tables.GetRowCount<shopItemData>());
        Assert.True(Tables.GetRowCount<dailyEventData>() > 0);
        Assert.True(Tables.GetRowCount<reputationEventData>() > 0);
        Assert.True(Tables.GetRowCount<levelEventData>() > 0);
        Assert.True(Tables.GetRowCount<officialEventData>() > 0);
        Assert.True(Tables.GetRowCount<adEventData>() > 0);
        Assert.Equal(6, Tables.GetRowCount<achievementData>());
        Assert.True(Tables.GetRowCount<recordData>() > 0);
        Assert.True(Tables.GetRowCount<rateData>() > 0);
        Assert.Equal(6, Tables.GetRowCount<LandTable>());

        Assert.Equal("城郊农田", Tables.Find<LandTable>(2001).name);
        // Find returns null on a missing ID. FindRow returns a row index (ID 1002 sits at row 1)
        // or -1. GetRow returns null outside 0 to count-1, and with 10 rows an index of 10 is out
        // of range.
        Assert.Null(Tables.Find<LandTable>(9999));
        Assert.Equal(1, Tables.FindRow<shopItemData>(1002));
        Assert.Equal(-1, Tables.FindRow<shopItemData>(9999));
        Assert.Equal(1002, Tables.GetRow<shopItemData>(1).ID);
        Assert.Null(Tables.GetRow<shopItemData>(-1));
        Assert.Null(Tables.GetRow<shopItemData>(10));
    }
}
