using System.Linq;
using UnityEngine;
using Xunit;
using static AssassinationScene;

public class AssassinationTests
{
    public AssassinationTests()
    {
        Harness.Boot();
        UnityEngine.Random.InitState(8);
        MainGamePanel.playerData = null;
    }

    static LevelManager Level => LevelManager.Instance;

    // The scene loaded and its play button pressed: the killer has caught up with the king.
    static void Play()
    {
        Load();
        PlayUIGroup.Instance.OnPlayButtonDown();
        EngineLoop.Run(1.5f);
    }

    [Fact]
    public void TitleOpensTheAttackGuideThenTheTradingLife()
    {
        GameObject root = Load();
        Assert.False(Level.m_AttackSlider.gameObject.activeSelf);
        PlayUIGroup.Instance.OnSettingBtnClick();
        Assert.True(Harness.Panel<SettingPanel>().gameObject.activeSelf);
        // The achievement rows are TaskPanel's own (T13); the button opens the panel first.
        Record.Exception(() => PlayUIGroup.Instance.OnTaskBtnClick());
        Assert.True(Harness.Panel<TaskPanel>().gameObject.activeSelf);

        PlayUIGroup.Instance.OnPlayButtonDown();
        EngineLoop.Step();
        Assert.True(PlayUIGroup.Instance == null);
        Assert.True(Level.m_AttackSlider.gameObject.activeSelf);
        Assert.True(Level.guideGo.activeSelf);
        Assert.Equal("长按屏幕举起武器", Level.guideTxt.text);

        // Once the intro is seen, play leads to the trading life.
        PlayerPrefs.SetInt("GuideState", 2);
        Object.Destroy(root);
        Load();
        PlayUIGroup.Instance.OnPlayButtonDown();
        EngineLoop.Run(1);
        Assert.True(GameManager.Instance.AssassinateRoot == null);
        Assert.Contains("/currentAge: 20/70", Harness.Screen());
    }

    [Fact]
    public void HoldingNearTheKingRaisesTheAttackAndReleaseResetsIt()
    {
        Play();
        Down();
        Assert.NotNull(GameObject.Find("g_AudioClips2"));
        Assert.Equal("进度条满可敲晕国王", Level.guideTxt.text);
        EngineLoop.Run(4);
        float value = Level.m_AttackSlider.value;
        Assert.InRange(value, 1, 1.3f * 4);
        Assert.NotEqual(0, KillerController.Instance.m_MHandTransform.eulerAngles.z);
        Up();
        Assert.Equal(0, Level.m_AttackSlider.value);
        Assert.Equal(KillerController.Instance.m_DefaultMHandAngle, KillerController.Instance.m_MHandTransform.eulerAngles.z);
        Assert.Equal("长按屏幕举起武器", Level.guideTxt.text);

        // Holding C runs the assassination ten times faster; letting go returns to normal.
        Down();
        for (int i = 0; i < 60; i++)
        {
            EngineLoop.Press(KeyCode.C);
            EngineLoop.Step();
        }
        Assert.InRange(Level.m_AttackSlider.value, 1.3f * 9, 1.3f * 10);
        EngineLoop.Run(0.1f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheGuidesForcedGlanceAtFortyPercentCatchesAHeldPress()
    {
        PlayerPrefs.SetInt("GuideState", 1);
        Play();
        Level.m_AttackSlider.value = 40;
        Down();
        EngineLoop.Step();
        Animator king = Get<Animator>(NPCKingController.Instance, "m_Animator");
        Assert.Equal("FastLeftLook", State(king));
        Assert.Equal(10, king.speed);
        Assert.False(Level.guideGo.activeSelf);
        NPCKingController.Instance.AFUNC_LeftLook();
        Assert.Equal(GameScene.Jail, Level.g_CurrentGameScene);
        Up();
        EngineLoop.Run(0.2f);
        Assert.Equal(1, king.speed);
    }

    [Fact]
    public void AFullAttackKillsTheKingAndCrownsThePlayer()
    {
        MainGamePanel.playerData = new PlayerData { reputation = 1500, Official = 3 };
        Play();
        NPCKingController npcKing = NPCKingController.Instance;
        DeathController pose = Get<DeathController>(npcKing, "m_DeathController");
        KillerController killer = KillerController.Instance;
        Down();
        Level.m_AttackSlider.value = 99.9f;
        EngineLoop.Run(0.2f);
        Assert.True(npcKing.g_IsFinishKilled);
        Assert.False(Level.m_AllowOperation);
        Assert.Equal("Kill", State(Get<Animator>(killer, "m_Animator")));
        Assert.Equal(100, Level.m_AttackSlider.value);

        killer.AFUNC_KillColourBackground();
        Assert.True(ColourBackground.Instance.gameObject.activeSelf);
        EngineLoop.Run(1.1f);
        Assert.True(npcKing == null && killer == null);
        Assert.True(pose.gameObject.activeInHierarchy);
        Assert.True(Get<GameObject[]>(pose, "m_WeaponPrefabs")[(int)PlayerController.BlackKiller].activeSelf);
        Assert.Same(GameManager.Instance.AssassinateRoot.transform, pose.transform.parent);
        Assert.NotNull(KingController.Instance);
        Assert.Equal(OperationMode.Defense, Level.g_CurrentOperationMode);
        Assert.True(Level.m_HealthSlider.gameObject.activeSelf);
        Assert.Same(KingController.Instance.gameObject, CameraMove.Instance.m_CameraTarget);
        Assert.Equal(PlayerController.YellowKiller, NPCKillerController.Instance.m_PlayerController);
        Assert.Equal(1, PlayerPrefs.GetInt("GuideState", 0));
        Assert.False(Level.guide);
        Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { 1001, 1002, 1003, 1004 }.Select(id => PlayerPrefs.GetInt("Achievement" + id, 0)));
    }

    [Fact]
    public void TheRestartGroupOpensTheSummaryAndReplacesTheRoot()
    {
        Play();
        GameObject root = GameManager.Instance.AssassinateRoot;
        Level.OnGameOver();
        Assert.False(Level.enabled);
        Assert.False(Level.m_AttackSlider.gameObject.activeSelf);
        RestartUIGroup restart = Get<RestartUIGroup>(Level, "m_RestartUIGroup");
        EngineLoop.Run(2.9f);
        Assert.DoesNotContain("RecordTipPanel", Harness.Screen());
        EngineLoop.Run(0.3f);
        Assert.Contains("RecordTipPanel(Clone)/descTip/descTip: 无", Harness.Screen());

        restart.OnRestartButtonDown();
        EngineLoop.Step();
        Assert.True(root == null);
        Assert.NotSame(root, GameManager.Instance.AssassinateRoot);
        Assert.NotNull(PlayUIGroup.Instance);
        Assert.Same(GameManager.Instance.AssassinateRoot.GetComponentInChildren<LevelManager>(), Level);
    }

    [Fact]
    public void ALookBackCatchesAHeldPressAndFreezesAReleasedOneOnlyNearTheKing()
    {
        Play();
        KillerController killer = KillerController.Instance;

        // Beyond the distance limit a held press raises nothing.
        killer.transform.position = NPCKingController.Instance.transform.position - new Vector3(2.5f, 0, 0);
        Level.g_AllowControllerMove = false;
        Down();
        EngineLoop.Run(1);
        Assert.Equal(0, Level.m_AttackSlider.value);
        Level.g_ControllerDistanceLimit = 3;
        EngineLoop.Run(1);
        Assert.True(Level.m_AttackSlider.value > 0);
        Up();

        // A released press at the look-back: the killer stays still, and a press raises nothing.
        NPCKingController.Instance.AFUNC_LeftLook();
        Assert.True(killer.m_IsSafeStayOperation);
        Assert.Equal("Stay", State(Get<Animator>(killer, "m_Animator")));
        Down();
        EngineLoop.Run(1);
        Assert.Equal(0, Level.m_AttackSlider.value);
        Up();
        EngineLoop.Run(4);
        Assert.False(killer.m_IsSafeStayOperation);
        Assert.Equal("Walk", State(Get<Animator>(killer, "m_Animator")));
        Assert.True(Level.g_AllowControllerMove);

        // A held press at the look-back: caught, and the army comes.
        Down();
        EngineLoop.Run(1);
        NPCKingController.Instance.AFUNC_LeftLook();
        Assert.Equal("DiscoverJail", State(Get<Animator>(killer, "m_Animator")));
        Assert.Equal(GameScene.Jail, Level.g_CurrentGameScene);
        Assert.False(Level.m_AllowOperation || CameraMove.Instance.enabled);
        Assert.Equal(0, Level.m_AttackSlider.value);
        Assert.Same(killer.gameObject, ArmyGroupController.Instance.g_Target);
    }
}
