/*
 * Tests the yearly event chain, ending selection, rewarded offers, the trading guide and the intro
 * by calling panel button handlers directly and then advancing the engine with EngineLoop.Run so
 * that tweens and deferred panel changes settle before each assertion. All state lives in shared
 * singletons: EventManager.Instance, MainGamePanel.playerData and PlayerPrefs. Setup order
 * therefore matters. KingGuide is set before StartLife where the chain must run, and
 * Random.InitState is seeded just before the draws that the assertions depend on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Yearly events, endings, rewarded offers, the trading guide and
/// the intro story.
/// </summary>
public class EventTests
{
    /// <summary>
    /// xUnit builds a new instance for each fact, so every fact boots on a reset engine with the
    /// UIManager panel cache dropped.
    /// </summary>
    public EventTests()
    {
        Harness.Boot();
    }

    /// <summary>
    /// Every milestone event shows when eligible, so the chain's order can be read off the panel.
    /// </summary>
    static void SureMilestones()
    {
        EventManager events = EventManager.Instance;
        // Covers all three milestone tables (reputation, level and official). Daily events are
        // left alone, so their own chances still apply.
        foreach (BaseEvent e in events.totlereputationEvents.Values.Concat(events.totlelevelEvents.Values).Concat(events.totleofficialEvents.Values))
        {
            // A chance of 100 means a milestone whose threshold is met is never skipped by its
            // roll.
            e.percent = 100;
        }
    }

    [Fact]
    public void ClosingTheMarketTipRunsTheChainInTypeOrder()
    {
        // Marks the guide as done. Otherwise closing the market tip would not start the chain.
        PlayerPrefs.SetInt("KingGuide", 1);
        MainGamePanel main = Harness.StartLife();
        SureMilestones();
        EventPanel panel = Harness.Panel<EventPanel>();
        // NextYear moves the age from 24 to 25, the first age at which closing the tip checks
        // events.
        MainGamePanel.playerData.currentAge = 24;
        main.NextYear();
        EngineLoop.Run(1);
        // Seeded just before the close that starts the chain, so the daily event picked and the ad
        // event's roll come out the same on every run.
        Random.InitState(2);
        Harness.Panel<MarketTipPanel>().CloseBtnClick();
        EngineLoop.Run(1);

        // official 0, level 0, reputation 5: the first row of each, read and paid.
        string[] milestones = { "你替衙门抄写文书，得了些赏钱。", "你在武馆帮忙打杂，赚了些零钱。", "街坊邻居都认识你了，常给你捎些小生意。" };
        // Each milestone is a notice only: its yes button reads "已阅", there is no no button, and
        // yes moves the chain on to the next one.
        foreach (string text in milestones)
        {
            Assert.Equal(text, panel.EventText.text);
            Assert.Equal("已阅", panel.YesBtn.text);
            Assert.False(panel.noBtn.activeSelf);
            panel.YesBtnClick();
            EngineLoop.Run(1);
        }
        // Starting cash is 100000, so the three milestones together pay 3000.
        Assert.Equal(103000, MainGamePanel.playerData.cashMoney);

        // Then a daily event with its two choices; yes pays its cost and shows one of two results.
        Assert.True(panel.noBtn.activeSelf);
        // Yes shows its cost as a money line, and clicking it charges that cost before the result
        // is drawn.
        Assert.Contains("\n金钱 -", panel.YesCost.text);
        panel.YesBtnClick();
        Assert.True(MainGamePanel.playerData.cashMoney < 103000);
        Assert.True(panel.ResultRoot.activeSelf);
        Assert.NotEqual("", panel.ResultText.text);
        // Closing the result panel is what moves the chain on to the ad event.
        panel.CloseBtnClick();
        EngineLoop.Run(1);

        // Last the ad event (its 40 % roll passes with this seed); OK grants its reward.
        ADEventPanel ad = Harness.Panel<ADEventPanel>();
        // The type reads none once the chain has passed its last step.
        Assert.Equal(EventManager.EventType.none, EventManager.Instance.checkingEventType);
        int reputation = MainGamePanel.playerData.reputation;
        Assert.Equal("吟游诗人愿意为你传唱事迹。", ad.desc.text);
        ad.OKbtn();
        EngineLoop.Run(1);
        Assert.Equal(reputation + 30, MainGamePanel.playerData.reputation);
        Assert.False(ad.gameObject.activeSelf);
    }

    [Fact]
    public void EventGatesAndThresholds()
    {
        Harness.StartLife();
        SureMilestones();
        EventManager events = EventManager.Instance;
        EventPanel panel = Harness.Panel<EventPanel>();
        ADPanel offer = Harness.Panel<ADPanel>();
        panel.EventText.text = "";

        // Until the guide is done, or before 25, closing the market tip checks nothing.
        MainGamePanel.playerData.currentAge = 30;
        // KingGuide is still unset in a fresh boot, so even age 30 only moves the type to ending
        // and writes no event text.
        events.CheckEvent();
        Assert.Equal(EventManager.EventType.ending, events.checkingEventType);
        PlayerPrefs.SetInt("KingGuide", 1);
        MainGamePanel.playerData.currentAge = 24;
        // With the guide done but the age at 24, the gate holds in the same way.
        events.CheckEvent();
        Assert.Equal(EventManager.EventType.ending, events.checkingEventType);
        Assert.Equal("", panel.EventText.text);

        // Reputation 4: no reputation milestone and no daily event, so the reputation offer opens on
        // the 1st, 6th, ... miss.
        MainGamePanel.playerData.currentAge = 25;
        MainGamePanel.playerData.reputation = 4;
        // Seven misses in a row. The offer opens on the first miss and then on every fifth miss
        // after it, giving the 1st and 6th.
        bool[] offered = new bool[7];
        for (int i = 0; i < offered.Length; i++)
        {
            // Cleared each round so that only an offer opened by this call sets the flag.
            offer.desc.text = "";
            // CheckEvent moves the type on, so it is put back to reputation before every call.
            events.checkingEventType = EventManager.EventType.reputation;
            events.CheckEvent();
            offered[i] = offer.desc.text.Contains("名声 + 15");
        }
        Assert.Equal(new[] { true, false, false, false, false, true, false }, offered);
        Assert.Equal("", panel.EventText.text);

        // Reputation 5: the first milestone, then the daily events open.
        MainGamePanel.playerData.reputation = 5;
        events.checkingEventType = EventManager.EventType.reputation;
        events.CheckEvent();
        Assert.Equal("街坊邻居都认识你了，常给你捎些小生意。", panel.EventText.text);
        events.CheckEvent();
        Assert.True(panel.noBtn.activeSelf);
        // The daily event shown must have a reputationInterval no higher than the current
        // reputation of 5.
        Assert.Contains(events.totleDailyEvents.Values, e => e.eventString == panel.EventText.text && e.reputationInterval <= 5);
    }

    [Fact]
    public void YesAndNoResultsFollowTheirProbability()
    {
        Harness.StartLife();
        EventPanel panel = Harness.Panel<EventPanel>();
        // The beggar: yes costs 1000, then 30 % +10 reputation, else +2; no: 50 % -2 reputation.
        BaseEvent beggar = EventManager.Instance.totleDailyEvents[1001];
        Random.InitState(11);
        int first = 0;
        for (int i = 0; i < 1000; i++)
        {
            // Reloaded each round so that every click is a fresh draw on the same event.
            panel.SetDailyEventInfo(beggar);
            panel.YesBtnClick();
            first += panel.ResultText.text.StartsWith(beggar.Y1Action.Result) ? 1 : 0;
        }
        // At 30 % the expected count is 300, and the range allows 40 either side.
        Assert.InRange(first, 260, 340);
        // Reputation starts at 5. For example, 300 first results give 5 + 3000 + 1400 = 4405.
        Assert.Equal(5 + 10 * first + 2 * (1000 - first), MainGamePanel.playerData.reputation);
        // Cash ends at 100000 − 1000000 = −900000, because every yes is charged its 1000 even
        // after cash drops below zero.
        Assert.Equal(100000 - 1000 * 1000, MainGamePanel.playerData.cashMoney);

        // Baseline for the no loop, whose other result leaves reputation unchanged.
        int reputation = MainGamePanel.playerData.reputation;
        first = 0;
        for (int i = 0; i < 1000; i++)
        {
            panel.SetDailyEventInfo(beggar);
            panel.NoBtnClick();
            first += panel.ResultText.text.StartsWith(beggar.N1Action.Result) ? 1 : 0;
        }
        // At 50 % the expected count is 500, with 50 either side.
        Assert.InRange(first, 450, 550);
        Assert.Equal(reputation - 2 * first, MainGamePanel.playerData.reputation);
    }

    [Fact]
    public void AdEventsGrantEachRewardKindOnOk()
    {
        Harness.StartLife();
        ADEventPanel panel = Harness.Panel<ADEventPanel>();
        PlayerData player = MainGamePanel.playerData;
        adEventData[] rows = Table<adEventData>.values.ToArray();

        // Declining the first row grants nothing, so cash stays at the starting 100000.
        panel.SetInfo(rows[0]);
        panel.OnEnter();
        panel.NoBtn();
        Assert.Equal(100000, player.cashMoney);

        decimal bonus = 0;
        foreach (adEventData row in rows)
        {
            panel.SetInfo(row);
            panel.OnEnter();
            // The money for rows whose specialID starts with "999" is read through GetAddMoney
            // before OKbtn, while the panel still holds that row.
            bonus += row.specialID.StartsWith("999") ? panel.GetAddMoney() : 0;
            panel.OKbtn();
            EngineLoop.Run(1);
        }
        // money 50000, reputation 30, level 1, official 1, warehouse +20, the bounty, tea x10.
        Assert.Equal(150000 + bonus, player.cashMoney);
        // The starting 5 plus the 30 from the reputation row.
        Assert.Equal(35, player.reputation);
        Assert.Equal(1, player.level);
        Assert.Equal(1, player.Official);
        // A warehouse capacity of 100 plus the 20 from the row.
        Assert.Equal(120, player.maxMarketCount);
        Assert.Equal(10, player.ownItems[1004].itemNum);
    }

    [Fact]
    public void EndingsByThresholdAndPriority()
    {
        Harness.StartLife();
        PlayerData player = MainGamePanel.playerData;
        EventManager events = EventManager.Instance;
        // Each stat sits one step below its ending threshold: reputation 1500, level 4, official
        // 3, total money 100000000.
        player.reputation = 1499;
        player.level = 3;
        player.Official = 2;
        player.totleMoney = 99999999;
        events.checkingEventType = EventManager.EventType.none;
        events.CheckAdEvent();
        // -1 is the default read back when no ending has been chosen.
        Assert.Equal(-1, PlayerPrefs.GetInt("EndingType", -1));

        // Each raise adds an ending that outranks those already met.
        System.Action[] raises = { () => player.totleMoney = 100000000, () => player.Official = 3, () => player.level = 4, () => player.reputation = 1500 };
        string[] texts = { "腰缠万贯的你决定进贡宝物给国王", "晨会开完后，你单独留了下来", "神出鬼没的你悄悄的摸进了国王的城堡", "你的名声无人不知，国王特批你进堡密会" };
        for (int i = 0; i < raises.Length; i++)
        {
            raises[i]();
            events.CheckAdEvent();
            // Lower numbers outrank higher ones. After the second raise both the money and
            // official endings are met, and EndingType is 2; after the last raise the reputation
            // ending wins with 0.
            Assert.Equal(3 - i, PlayerPrefs.GetInt("EndingType", -1));
            Assert.Equal(texts[i], Harness.Panel<EndingTipPanel>().descTip.text);
        }
    }

    [Fact]
    public void AnEndingOpensItsTipAndClosingStartsTheAssassination()
    {
        PlayerPrefs.SetInt("KingGuide", 1);
        MainGamePanel main = Harness.StartLife();
        // Official 3 meets the official ending, and age 30 with the guide done passes the gate.
        MainGamePanel.playerData.Official = 3;
        MainGamePanel.playerData.currentAge = 30;
        EventManager.Instance.checkingEventType = EventManager.EventType.none;
        EventManager.Instance.CheckEvent();
        EngineLoop.Run(1);
        // Screen lists each shown text as its object path, then a colon, then the text.
        Assert.Contains("EndingTipPanel(Clone)/descTip/descTip: 晨会开完后，你单独留了下来", Harness.Screen());
        Assert.Equal(2, PlayerPrefs.GetInt("EndingType", -1));

        // Closing the ending tip instantiates the assassination root, makes its LevelManager the
        // active instance and hides the trading UI.
        Harness.Panel<EndingTipPanel>().CloseBtnClick();
        EngineLoop.Run(1);
        GameObject root = GameManager.Instance.AssassinateRoot;
        Assert.Equal("AssassinateRoot(Clone)", root.name);
        Assert.True(root.activeInHierarchy);
        Assert.Same(root.GetComponentInChildren<LevelManager>(), LevelManager.Instance);
        Assert.True(LevelManager.Instance.m_AttackSlider.gameObject.activeSelf);
        Assert.False(PlayUIGroup.Instance.gameObject.activeSelf);
        Assert.False(main.gameObject.activeSelf);
    }

    [Fact]
    public void RewardedOffersGrantOnOkAndDeclineAsTheCodeSays()
    {
        MainGamePanel main = Harness.StartLife();
        ADPanel offer = Harness.Panel<ADPanel>();
        PlayerData player = MainGamePanel.playerData;

        // One reputation offer declined and one accepted: 5 + 15 = 20. The declined money offer
        // leaves cash unchanged.
        main.AddReputation();
        offer.NoBtn();
        main.AddReputation();
        offer.OKbtn();
        main.OpenAddMoneyPanel();
        offer.NoBtn();
        EngineLoop.Run(1);
        Assert.Equal(20, player.reputation);
        Assert.Equal(100000, player.cashMoney);

        // Five accepted money offers. The intermediate totals are 210000, 331000, 464100, 610510
        // and 771561.
        for (int i = 0; i < 5; i++)
        {
            main.OpenAddMoneyPanel();
            offer.OKbtn();
            EngineLoop.Run(1);
        }
        // Each adds 100000 + a tenth of the total (here all cash): 210000, 331000, ... 771561.
        Assert.Equal(771561, player.cashMoney);
        // At the limit the counter reads 5/5 and its parent is hidden.
        Assert.Equal("加钱(5/5)", main.adCount.text);
        Assert.False(main.adCount.transform.parent.gameObject.activeSelf);

        // The UpMarket offer is opened directly, with OnEnter standing in for the panel being
        // shown.
        offer.SetInfo(ADPanel.RewardType.UpMarket);
        offer.OnEnter();
        offer.OKbtn();
        EngineLoop.Run(3);
        // An empty store whose capacity is now 120.
        Assert.Equal("(0/120)", main.StoreCount.text);

        main.OpenMiDaoPanel();
        // Declining the MiDao offer keeps the trading screen open.
        offer.NoBtn();
        EngineLoop.Run(1);
        Assert.True(main.gameObject.activeSelf);
        main.OpenMiDaoPanel();
        offer.OKbtn();
        // Half a second after OK, achievement 1005 is recorded, the trading screen is hidden and
        // the animation object is shown. One second later the assassination root has replaced the
        // animation.
        EngineLoop.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement1005", 0));
        Assert.False(main.gameObject.activeSelf);
        Assert.True(GameManager.Instance.ani.activeSelf);
        EngineLoop.Run(1);
        Assert.True(GameManager.Instance.AssassinateRoot.activeSelf);
        Assert.False(GameManager.Instance.ani.activeSelf);

        // Past 70 the invitation; declining it ends the life with the summary.
        GameManager.Instance.StartPraGame();
        EngineLoop.Run(1);
        // NextYear from 70 opens the invitation offer instead of a normal year.
        MainGamePanel.playerData.currentAge = 70;
        main.NextYear();
        Assert.StartsWith("国王邀请全国70岁以上的老人", offer.desc.text);
        offer.NoBtn();
        EngineLoop.Run(2);
        // The record summary begins with the starting age of 20.
        Assert.Contains("RecordTipPanel(Clone)/descTip/descTip: 20岁时", Harness.Screen());
    }

    [Fact]
    public void TheGuideHighlightsEachNamedObjectUntilTapped()
    {
        // Seeded before the life starts, so the market contents that the guide targets are the
        // same on every run.
        Random.InitState(1);
        MainGamePanel main = Harness.StartLife();
        // Enough cash for the purchase step.
        MainGamePanel.playerData.cashMoney = 1000000;
        Harness.Panel<MarketTipPanel>().CloseBtnClick();
        EngineLoop.Run(1);
        NewGuideTipsPanel guide = Harness.Panel<NewGuideTipsPanel>();

        // Each step: the tap the guide listens for, then the button's own handler, so the next
        // target appears only after the guide has started looking for it.
        (string name, string tip, System.Action<GameObject> handler)[] steps =
        {
            ("Item(Clone)", "-点击购买商品-", go => go.GetComponent<MarketItemUI>().Click()),
            ("BuyItemButton", "-购买-", go => Harness.Panel<BuyTipPanel>().Buy()),
            ("ItemItem(Clone)", "-点击出售商品-", go => go.GetComponent<OwnItemUI>().Click()),
            ("SellItemButton", "-出售-", go => Harness.Panel<SellTipPanel>().Buy()),
            ("AgeRootGo", "-赚够一个亿，进入皇宫-", go => { }),
            ("NextYearBtn", "-点击进入下一年-", go => main.NextYear()),
        };
        foreach (var step in steps)
        {
            GameObject target = GameObject.Find(step.name);
            Assert.Equal(step.tip, guide.tipsTxt.text);
            // Sorting order 2 lifts the current target above the guide's overlay.
            Assert.Equal(2, target.GetComponent<Canvas>().sortingOrder);
            // KingGuide stays 0 until the last step has been tapped.
            Assert.Equal(0, PlayerPrefs.GetInt("KingGuide", 0));
            EngineLoop.Click(target);
            step.handler(target);
            EngineLoop.Run(1);
        }
        // Finishing the last step records the guide as done, hides the guide and has moved the
        // year on to 21.
        Assert.Equal(1, PlayerPrefs.GetInt("KingGuide", 0));
        Assert.False(guide.gameObject.activeSelf);
        Assert.Equal("21/70", main.currentAge.text);
    }

    [Fact]
    public void TheIntroTypesItsStoryThenClosingStartsTheTradingLife()
    {
        StartTipPanel intro = Harness.Panel<StartTipPanel>();
        // With time scale 0 the typing still advances and the close button still appears, so the
        // intro runs on unscaled time. Closing it restores the time scale to 1.
        Time.timeScale = 0;
        intro.OnEnter();
        // After 2 seconds only part of the story is typed and the close button is still hidden.
        EngineLoop.Run(2);
        Assert.False(intro.closeBtn.activeSelf);
        Assert.True(intro.descTip.text.Length > 10 && intro.descTip.text.Length < intro.targetText.Length);
        // By 5.1 seconds the whole target text is shown and the close button appears.
        EngineLoop.Run(3.1f);
        Assert.Equal(intro.targetText, intro.descTip.text);
        Assert.True(intro.closeBtn.activeSelf);

        intro.CloseBtnClick();
        EngineLoop.Run(1);
        // Closing the intro records GuideState 2 and starts a life at age 20.
        Assert.Equal(2, PlayerPrefs.GetInt("GuideState", 0));
        Assert.Equal(1, Time.timeScale);
        Assert.False(intro.gameObject.activeSelf);
        Assert.Contains("/currentAge: 20/70", Harness.Screen());
    }
}
