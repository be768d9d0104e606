/*
 * Drives end-of-life flows through the harness: the achievements list, the sound setting, the life
 * summary and its close button, the rating prompt with its once-a-day rule, periodic SDK events
 * and the record tiers. State lives in PlayerPrefs and singleton managers, so several tests seed
 * PlayerPrefs or a private field first and read the values back afterwards. The rating channel
 * comes from the TJAPP_CHANNEL environment variable, which the tests set and then clear.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SummaryTests
{
    public SummaryTests()
    {
        Harness.Boot();
    }

    [Fact]
    public void AchievementsListEveryRowAndShowTheirLogic()
    {
        // Marking achievement 1002 before the life starts makes the second row show its _A icon
        // while the rest show _D.
        PlayerPrefs.SetInt("Achievement1002", 1);
        Harness.StartLife();
        TaskPanel tasks = Harness.Panel<TaskPanel>();
        Harness.Panel<MainGamePanel>().OnAchievementBtnClick();
        EngineLoop.Run(1);

        TaskItem[] rows = Enumerable.Range(0, tasks.root.childCount).Select(i => tasks.root.GetChild(i).GetComponent<TaskItem>()).ToArray();
        Assert.Equal(new[] { "名满天下_D", "武艺超群_A", "位极人臣_D", "富可敌国_D", "密道行刺_D", "铁壁君王_D" },
            rows.Select(r => r.Icon.sprite.name.Replace("achievement/", "")));
        // Clicking an unlocked-condition row shows its description in the info text, while row 4
        // shows "???".
        rows[3].OnBtnClick();
        Assert.Contains("TaskPanel(Clone)/info/info: 总资产达到1亿后刺杀国王成功", Harness.Screen());
        rows[4].OnBtnClick();
        Assert.Contains("TaskPanel(Clone)/info/info: ???", Harness.Screen());
    }

    [Fact]
    public void SoundSettingFlipsTheFlagAndTheMusic()
    {
        Harness.StartLife();
        // Starting the assassination scene starts its background music, which the setting then
        // switches off and on.
        GameManager.Instance.StartAssassinate(true);
        EngineLoop.Run(1);
        AudioSource music = LevelSceneManager.Instance.g_BackgroundMusic;
        Assert.True(music.isPlaying);
        PlayUIGroup.Instance.OnSettingBtnClick();
        EngineLoop.Run(1);
        Assert.Contains("SettingPanel(Clone)/settingTxt/settingTxt0: 开", Harness.Screen());

        SettingPanel setting = Harness.Panel<SettingPanel>();
        // Each click flips the label between settingTxt0 and settingTxt1, stores "False" or "True"
        // under SoundIsOn, and stops or resumes the music.
        setting.OnSettingClick();
        Assert.Contains("SettingPanel(Clone)/settingTxt/settingTxt1: 关", Harness.Screen());
        Assert.Equal("False", PlayerPrefs.GetString("SoundIsOn", ""));
        Assert.False(music.isPlaying);
        setting.OnSettingClick();
        Assert.Contains("SettingPanel(Clone)/settingTxt/settingTxt0: 开", Harness.Screen());
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void SummaryTypesTheLifeAndItsCloseStartsTheAssassinationAndFromTheThirdAsksForARating()
    {
        MainGamePanel main = Harness.StartLife();
        // At 33 with 9,000,000 cash, UpdateMoney records the money line and the peak. At 40 with
        // level 2 it records the level line, even though cash has dropped to 50,000.
        MainGamePanel.playerData.currentAge = 33;
        MainGamePanel.playerData.cashMoney = 9000000;
        main.UpdateMoney(false);
        MainGamePanel.playerData.currentAge = 40;
        MainGamePanel.playerData.level = 2;
        MainGamePanel.playerData.cashMoney = 50000;
        main.UpdateMoney(false);
        RecordManager.Instance.kingEvent.Add("你与爱慕你的大臣结为伴侣，过上了幸福的生活；");
        main.SaveData();

        GameManager.Instance.GameOver();
        // Thirty seconds lets the summary text finish appearing and the close button show.
        EngineLoop.Run(30);
        RecordTipPanel summary = Harness.Panel<RecordTipPanel>();
        Assert.Equal("20岁时，你怀揣10万块本钱，开始了经商之路。\n20岁时，你还是个手无缚鸡之力的平民。\n20岁时，你还是个默默无闻的小人物。\n"
            + "20岁时，你还没有一官半职。\n33岁时，你的身家超过了800万，成了远近闻名的富商。\n40岁时，你的等级达到了2级，寻常毛贼已近不了你的身。\n"
            + "你与爱慕你的大臣结为伴侣，过上了幸福的生活；\n你在人生的最后一年，拥有的总资产为:50,000\n你在33岁时，资产达到巅峰，高达：9,000,000\n"
            + "说书的评价你:\n精明能干，是个远近闻名的富商。", summary.descTip.text);
        Assert.True(summary.closeBtn.activeSelf);

        // Closing clears GameData to an empty string, spawns the assassination root, shows the
        // play UI and hides the main panel. No rating prompt appears on the first close.
        summary.CloseBtnClick();
        EngineLoop.Run(1);
        Assert.Equal("", PlayerPrefs.GetString("GameData", "none"));
        Assert.Equal("AssassinateRoot(Clone)", GameManager.Instance.AssassinateRoot.name);
        Assert.True(PlayUIGroup.Instance.gameObject.activeSelf);
        Assert.False(main.gameObject.activeSelf);
        Assert.Null(GameObject.Find("Canvas/Panel/CommitPanel(Clone)"));
        // Two more lives make three closes, and only then does the rating prompt appear.
        for (int i = 0; i < 2; i++)
        {
            GameManager.Instance.GameOver();
            EngineLoop.Run(30);
            summary.CloseBtnClick();
            EngineLoop.Run(1);
        }
        Assert.NotNull(GameObject.Find("Canvas/Panel/CommitPanel(Clone)"));
    }

    [Fact]
    public void RatingPromptOpensTheChannelsStoreAndRecordsTheDay()
    {
        Environment.SetEnvironmentVariable("TJAPP_CHANNEL", "4399");
        try
        {
            AdManager.Instance.EnableCommentPanel();
            EngineLoop.Run(1);
            string printed = Harness.Printed(() => Harness.Panel<CommitPanel>().OnCommitClick());
            Assert.Equal("[SDK] RateGame: open the m4399 store page", printed.Trim());
            EngineLoop.Run(1);
            Assert.False(Harness.Panel<CommitPanel>().gameObject.activeSelf);
            // CommentTime is stored as year,month,day without zero padding.
            Assert.Equal(DateTime.Now.Year + "," + DateTime.Now.Month + "," + DateTime.Now.Day, PlayerPrefs.GetString("CommentTime", ""));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TJAPP_CHANNEL", null);
        }
    }

    [Fact]
    public void RatingPromptComesOnceADayAndUnknownChannelsOpenNoStore()
    {
        AdManager.Instance.EnableCommentPanel();
        EngineLoop.Run(1);
        CommitPanel commit = Harness.Panel<CommitPanel>();
        // Closing the prompt sets TodayIsComment to 1, so a second request on the same day keeps
        // it hidden.
        commit.OnCloseClick();
        EngineLoop.Run(1);
        Assert.Equal(1, PlayerPrefs.GetInt("TodayIsComment", 0));
        AdManager.Instance.EnableCommentPanel();
        EngineLoop.Run(1);
        Assert.False(commit.gameObject.activeSelf);
        FieldInfo commentTime = typeof(AdManager).GetField("commentTime", BindingFlags.NonPublic | BindingFlags.Instance);
        DateTime yesterday = DateTime.Now.AddDays(-1);
        // Setting the private commentTime to yesterday through reflection makes the prompt show
        // again.
        commentTime.SetValue(AdManager.Instance, yesterday.Year + "," + yesterday.Month + "," + yesterday.Day);
        AdManager.Instance.EnableCommentPanel();
        EngineLoop.Run(1);
        Assert.True(commit.gameObject.activeSelf);

        // With an empty or unknown channel, CommentToChannel prints nothing, yet it still rewrites
        // commentTime with today's day, which replaces the 1970 value.
        commentTime.SetValue(AdManager.Instance, "1970,10,10");
        foreach (string channel in new[] { "", "googleplay" })
        {
            Environment.SetEnvironmentVariable("TJAPP_CHANNEL", channel);
            Assert.Equal("", Harness.Printed(() => AdManager.Instance.CommentToChannel()));
        }
        Environment.SetEnvironmentVariable("TJAPP_CHANNEL", null);
        Assert.Equal(DateTime.Now.Day.ToString(), commentTime.GetValue(AdManager.Instance).ToString().Split(',')[2]);
    }

    [Fact]
    public void EventsReachTheSdkAndPlayTimeIsReportedEvery30Seconds()
    {
        Harness.StartLife();
        Assert.StartsWith("[SDK] Event show_cheat\n", Harness.Printed(() => Harness.Panel<MainGamePanel>().OpenMiDaoPanel()));
        Assert.Equal("", Harness.Printed(() => EngineLoop.Run(28)));
        // The play-time events fire at 30 seconds and again at 60. Each carries the elapsed mark
        // as its key, and nothing is printed in the 28 seconds between them.
        Assert.Equal("[SDK] Event time_cisha 30=0.0\n[SDK] Event time_xiaomubiao 30=1.0", Harness.Printed(() => EngineLoop.Run(2)).Trim());
        Assert.Equal("", Harness.Printed(() => EngineLoop.Run(28)));
        Assert.Equal("[SDK] Event time_cisha 60=0.0\n[SDK] Event time_xiaomubiao 60=1.0", Harness.Printed(() => EngineLoop.Run(2)).Trim());
    }

    [Fact]
    public void RecordsKeepTheHighestMoneyTierAndTheRatingFollowsIt()
    {
        Harness.StartLife();
        RecordManager records = RecordManager.Instance;
        PlayerData player = MainGamePanel.playerData;
        decimal[] totals = { 100000, 100001, 8000000, 8000001, 95000000, 95000001, 1000000000, 1000000001 };
        int[] tiers = { 1, 2, 2, 3, 3, 4, 4, 5 };
        // Init resets the records between totals. A tier rises only when the total exceeds a
        // threshold: 100000 stays at tier 1 while 100001 reaches tier 2. The rating text and the
        // record key are both 1000 plus the tier.
        for (int i = 0; i < totals.Length; i++)
        {
            records.Init();
            player.totleMoney = totals[i];
            records.Check();
            Assert.Equal(tiers[i], records.maxGoldCode);
            Assert.Equal(Tables.Find<rateData>(1000 + tiers[i]).desc, records.GetRate());
            Assert.True(records.recordString.ContainsKey(1000 + tiers[i]));
        }

        // The tiers only ever rise: level 3 gives level code 4 (record 2004) and official 2 gives
        // code 3. Lowering the level or official afterwards, or dropping the total to 50000, keeps
        // the highest codes and the tier-5 rating.
        player.totleMoney = 50000;
        player.level = 3;
        player.Official = 2;
        player.currentAge = 60;
        records.Check();
        player.level = 1;
        player.Official = 0;
        records.Check();
        Assert.Equal(new[] { 5, 4, 3 }, new[] { records.maxGoldCode, records.maxlevelCode, records.maxofficialCode });
        Assert.Equal("60岁时，你的等级达到了3级，成了名震一方的高手。", records.recordString[2004]);
        Assert.Equal("富可敌国，千古第一商人！", records.GetRate());
    }
}
