/*
 * Drives the assassination game end to end through the engine classes of this program. Each test
 * boots a scene, presses buttons or holds the screen with Down and Up from the statically imported
 * AssassinationScene, and advances frames with EngineLoop.Step or EngineLoop.Run. It then checks
 * sliders, animator states, PlayerPrefs and the text of Harness.Screen(). PlayerPrefs, Time and
 * the Instance properties are static, so every test leans on the constructor's Harness.Boot and
 * fixed random seed to start from the same state. Helpers such as Play, Crown, Assassin and
 * Charged build shared starting points, and each expects the state the one before it leaves.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static AssassinationScene;

public class AssassinationTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. Harness.Boot
    /// restarts the scene, and seed 8 makes every Random draw repeat from run to run, the twenty
    /// RandomActive draws below included. Clearing playerData keeps one test's player data out of
    /// the next.
    /// </summary>
    public AssassinationTests()
    {
        Harness.Boot();
        UnityEngine.Random.InitState(8);
        MainGamePanel.playerData = null;
    }

    /// <summary>
    /// A property rather than a field, so it is read again on each use; after the root is replaced,
    /// as in the restart test, it yields the new LevelManager.
    /// </summary>
    static LevelManager Level => LevelManager.Instance;

    // The scene loaded and its play button pressed: the killer has caught up with the king.
    static void Play()
    {
        PlayUIGroup.Instance.OnPlayButtonDown();
        EngineLoop.Run(1.5f);
    }

    [Fact]
    public void TitleOpensTheAttackGuideThenTheTradingLife()
    {
        GameObject root = GameManager.Instance.AssassinateRoot;
        PlayUIGroup.Instance.OnSettingBtnClick();
        Assert.True(Harness.Panel<SettingPanel>().gameObject.activeSelf);
        // The achievement rows are TaskPanel's own; the button opens the panel first.
        Record.Exception(() => PlayUIGroup.Instance.OnTaskBtnClick());
        Assert.True(Harness.Panel<TaskPanel>().gameObject.activeSelf);

        // The boot shows the title.
        Assert.True(PlayUIGroup.Instance.gameObject.activeInHierarchy);
        PlayUIGroup.Instance.OnPlayButtonDown();
        EngineLoop.Step();
        // Compared with == rather than Assert.Null, so a destroyed instance, which Object's ==
        // reports as null, passes.
        Assert.True(PlayUIGroup.Instance == null);
        Assert.Contains("AssassinateRoot(Clone)/LevelManager/m_AttackSlider/m_AttackSlider: [0]", Harness.Screen());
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
        // The bounds allow between 1 and 1.3 per second over the four seconds held (1.3 × 4 =
        // 5.2), so the exact frame count of Run does not matter.
        Assert.InRange(value, 1, 1.3f * 4);
        Assert.NotEqual(0, KillerController.Instance.m_MHandTransform.eulerAngles.z);
        Up();
        // Release drops the slider straight back to 0 and returns the hand to m_DefaultMHandAngle.
        Assert.Equal(0, Level.m_AttackSlider.value);
        Assert.Equal(KillerController.Instance.m_DefaultMHandAngle, KillerController.Instance.m_MHandTransform.eulerAngles.z);
        Assert.Equal("长按屏幕举起武器", Level.guideTxt.text);

        // Holding C runs the assassination ten times faster; letting go returns to normal.
        Down();
        // If each Step is one frame of Time.FrameSeconds (1/60 s), sixty of them make one unscaled
        // second; with C held, scaled time runs about ten times faster, so the slider gains
        // between 1.3 × 9 and 1.3 × 10.
        for (int i = 0; i < 60; i++)
        {
            EngineLoop.Press(KeyCode.C);
            EngineLoop.Step();
        }
        Assert.InRange(Level.m_AttackSlider.value, 1.3f * 9, 1.3f * 10);
        // Time.BeginFrame gives each frame deltaTime = 1/60 × timeScale, so a raised scale speeds
        // everything scaled; after release it is expected back at 1.
        EngineLoop.Run(0.1f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheGuidesForcedGlanceAtFortyPercentCatchesAHeldPress()
    {
        PlayerPrefs.SetInt("GuideState", 1);
        Play();
        // Slider.value clamps to maxValue, so this assignment, and the 99.9 ones below, rely on a
        // maximum of at least that much.
        Level.m_AttackSlider.value = 40;
        Down();
        EngineLoop.Step();
        Animator king = Get<Animator>(NPCKingController.Instance, "m_Animator");
        Assert.Equal("FastLeftLook", State(king));
        // Speed 10 during the fast glance, and back to 1 within 0.2 s.
        Assert.Equal(10, king.speed);
        Assert.False(Level.guideGo.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.Equal(1, king.speed);
    }

    [Fact]
    public void AFullAttackKillsTheKingAndCrownsThePlayer()
    {
        // With this player data the run is expected to set achievements 1001 and 1003 but not 1002
        // or 1004, as checked at the end.
        MainGamePanel.playerData = new PlayerData { reputation = 1500, Official = 3 };
        Play();
        NPCKingController npcKing = NPCKingController.Instance;
        DeathController pose = Get<DeathController>(npcKing, "m_DeathController");
        KillerController killer = KillerController.Instance;
        Down();
        // 99.9 leaves only a sliver, which 0.2 s of holding fills, ending in the kill.
        Level.m_AttackSlider.value = 99.9f;
        EngineLoop.Run(0.2f);
        Assert.True(npcKing.g_IsFinishKilled);
        Assert.False(Level.m_AllowOperation);
        Assert.Equal("Kill", State(Get<Animator>(killer, "m_Animator")));

        // Called directly because the Animator here keeps only the state name and runs no clip
        // events, so the test fires the event itself.
        killer.AFUNC_KillColourBackground();
        Assert.True(ColourBackground.Instance.gameObject.activeSelf);
        EngineLoop.Run(1.1f);
        // Both the NPC king and the killer are destroyed after the 1.1 s fade; the pose survives
        // and moves under the root.
        Assert.True(npcKing == null && killer == null);
        Assert.True(pose.gameObject.activeInHierarchy);
        // The pose's weapon array is indexed by the enum's value, so the BlackKiller entry shows
        // whose weapon was used.
        Assert.True(Get<GameObject[]>(pose, "m_WeaponPrefabs")[(int)PlayerController.BlackKiller].activeSelf);
        Assert.Same(GameManager.Instance.AssassinateRoot.transform, pose.transform.parent);
        Assert.NotNull(KingController.Instance);
        Assert.Equal(OperationMode.Defense, Level.g_CurrentOperationMode);
        Assert.Same(KingController.Instance.gameObject, CameraMove.Instance.m_CameraTarget);
        Assert.Equal(PlayerController.YellowKiller, NPCKillerController.Instance.m_PlayerController);
        // GetInt returns its default for a key never set, so the achievements expected at 0 may
        // simply be missing.
        Assert.Equal(1, PlayerPrefs.GetInt("GuideState", 0));
        // Assert.Equal over two sequences compares them element by element, here in id order 1001
        // to 1004.
        Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { 1001, 1002, 1003, 1004 }.Select(id => PlayerPrefs.GetInt("Achievement" + id, 0)));
    }

    [Fact]
    public void TheRestartGroupOpensTheSummaryAndReplacesTheRoot()
    {
        Play();
        GameObject root = GameManager.Instance.AssassinateRoot;
        // OnGameOver disables the level manager and hides the attack slider at once; the summary
        // panel is expected between 2.9 and 3.2 s later.
        Level.OnGameOver();
        Assert.False(Level.enabled);
        Assert.False(Level.m_AttackSlider.gameObject.activeSelf);
        RestartUIGroup restart = Get<RestartUIGroup>(Level, "m_RestartUIGroup");
        EngineLoop.Run(2.9f);
        Assert.DoesNotContain("RecordTipPanel", Harness.Screen());
        EngineLoop.Run(0.3f);
        Assert.Contains("RecordTipPanel(Clone)/descTip/descTip: 无", Harness.Screen());

        // After the restart the old root reads null, a new root and title exist, and Level returns
        // the LevelManager inside the new root.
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
        // With controller move off, the 2.5-unit gap stays fixed while the limit is tested;
        // raising the limit to 3 covers it.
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
        // Four seconds let the freeze end: the killer walks again and the controller may move.
        EngineLoop.Run(4);
        Assert.False(killer.m_IsSafeStayOperation);
        Assert.Equal("Walk", State(Get<Animator>(killer, "m_Animator")));
        Assert.True(Level.g_AllowControllerMove);

        // A held press at the look-back: caught, and the army comes.
        Down();
        // Held for a second first, so the slider is above 0 when the king looks back; the capture
        // resets it to 0.
        EngineLoop.Run(1);
        NPCKingController.Instance.AFUNC_LeftLook();
        Assert.Equal("DiscoverJail", State(Get<Animator>(killer, "m_Animator")));
        Assert.Equal(GameScene.Jail, Level.g_CurrentGameScene);
        Assert.False(Level.m_AllowOperation || CameraMove.Instance.enabled);
        Assert.Equal(0, Level.m_AttackSlider.value);
        Assert.Same(killer.gameObject, ArmyGroupController.Instance.g_Target);
    }

    // The first kill done: the player is the young king, and the yellow assassin follows.
    static KingController Crown()
    {
        // The same steps as the full-attack test, with Up added so no press is still held when the
        // reign starts.
        Play();
        Down();
        Level.m_AttackSlider.value = 99.9f;
        EngineLoop.Run(0.2f);
        Up();
        KillerController.Instance.AFUNC_KillColourBackground();
        EngineLoop.Run(1.1f);
        return KingController.Instance;
    }

    // The assassin of that place in the cycle, in place of the one there is, a step behind the king.
    static NPCKillerController Assassin(int index)
    {
        // Destroyed and stepped so the old assassin is gone before the spawn, since
        // CreateRandomNPCKiller spawns nothing while one is present (see the cycle test).
        Object.Destroy(NPCKillerController.Instance.gameObject);
        EngineLoop.Step();
        // By the cycle asserted below, index 0 gives Yellow, 1 Clown, 2 GreenSteward, 3 RedSteward
        // and 4 Woman.
        Set(Level, "m_CreateNPCKillerIndex", index);
        Level.CreateRandomNPCKiller();
        NPCKillerController.Instance.transform.position = KingController.Instance.transform.position - new Vector3(1, 0, 0);
        return NPCKillerController.Instance;
    }

    static NPCKillerController Charged(int index)
    {
        NPCKillerController assassin = Assassin(index);
        // 99.99 leaves so little that one frame takes the assassin to its Kill state, which is
        // asserted before returning.
        Set(assassin, "m_AttackSliderValue", 99.99f);
        EngineLoop.Step();
        Assert.Equal("Kill", State(Get<Animator>(assassin, "m_Animator")));
        return assassin;
    }

    [Fact]
    public void TheKingsHealthDrainsUnlessPressedAndAgeEndsTheReign()
    {
        KingController king = Crown();
        EngineLoop.Run(1);
        float health = Level.m_HealthSlider.value;
        // Health drains about one per second: one second after the crowning it lies in 97 to 99,
        // and each further unpressed second takes 0.9 to 1.1.
        Assert.InRange(health, 97, 99);
        Down();
        EngineLoop.Run(1);
        Assert.Equal(health, Level.m_HealthSlider.value);
        Up();
        EngineLoop.Run(1);
        Assert.InRange(Level.m_HealthSlider.value, health - 1.1f, health - 0.9f);

        // 0.5 left drains to zero within the next second, which ends the reign of old age.
        Level.m_HealthSlider.value = 0.5f;
        EngineLoop.Run(1);
        Assert.True(Level.IsGameOver);
        Assert.False(Level.m_AllowOperation || Level.g_AllowControllerMove || CameraMove.Instance.enabled);
        Assert.Equal("Death", State(king.m_Animator));
        Assert.Contains("没有人能接近你，但你最终倒在了年龄上；", RecordManager.Instance.kingEvent);
        // Fired by hand, as the Death clip's event is not run; 2.5 s later the summary is up and
        // timeScale is 0, so BeginFrame adds nothing to scaled time.
        king.AFUNC_OldDeath();
        EngineLoop.Run(2.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("RecordTipPanel(Clone)/descTip/descTip: 没有", Harness.Screen());
    }

    [Fact]
    public void ALookBackJailsOrFreezesOnlyACloseAssassin()
    {
        KingController king = Crown();
        NPCKillerController yellow = NPCKillerController.Instance;
        Animator assassin = Get<Animator>(yellow, "m_Animator");
        // Just come, the assassin is too far for a look-back.
        Down();
        Assert.True(Level.g_AllowControllerMove);
        // State reads string.Empty because the Animator's state starts empty until its first Play,
        // so the just-arrived assassin was never told to act.
        Assert.Equal(string.Empty, State(assassin));
        Up();

        // Close, with the weapon raised past 100 degrees, the assassin always freezes.
        yellow.transform.position = king.transform.position - new Vector3(1, 0, 0);
        // 120 degrees is past the 100-degree threshold named above.
        yellow.m_MHandTransform.eulerAngles = new Vector3(0, 0, 120);
        Down();
        Assert.Equal("LeftLook", State(king.m_Animator));
        Assert.False(Level.g_AllowControllerMove);
        Assert.Equal("Stay", State(assassin));
        Up();
        Assert.Equal("Walk", State(king.m_Animator));
        Assert.Equal("Walk", State(assassin));
        Assert.True(Level.g_AllowControllerMove);

        // The clown is always caught: the tenth capture is an achievement; the king walks on after
        // the jail, and the next assassin comes.
        PlayerPrefs.SetInt("killCount", 9);
        NPCKillerController clown = Assassin(1);
        Down();
        Assert.Equal("DiscoverJail", State(Get<Animator>(clown, "m_Animator")));
        Assert.Equal(GameScene.Jail, Level.g_CurrentGameScene);
        Assert.Equal(10, PlayerPrefs.GetInt("killCount", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement1006", 0));
        Up();
        // Six seconds cover the jail, after which the next in the cycle after the clown, the green
        // steward, comes.
        EngineLoop.Run(6);
        Assert.True(clown == null);
        Assert.Equal("NPCKillerController_GreenSteward(Clone)", NPCKillerController.Instance.name);
        Assert.True(Level.g_AllowControllerMove && Level.m_AllowOperation);
        Assert.Equal("Walk", State(king.m_Animator));
    }

    [Fact]
    public void EachAssassinsKillEndsTheReignItsOwnWay()
    {
        // The yellow killer: the king's death pose, the summary, a new NPC king and the player's killer.
        KingController king = Crown();
        // The pose is read from the king before the kill, since the kill destroys the king.
        DeathController pose = Get<DeathController>(king, "m_DeathController");
        Charged(0).AFUNC_KillColourBackground();
        EngineLoop.Run(1.1f);
        Assert.True(king == null);
        Assert.True(Get<GameObject[]>(pose, "m_WeaponPrefabs")[(int)PlayerController.YellowKiller].activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Harness.Panel<RecordTipPanel>().gameObject.activeSelf);
        Assert.Equal("NPCKingController(Clone)", NPCKingController.Instance.name);
        Assert.NotNull(KillerController.Instance);
        Assert.Equal(OperationMode.Attack, Level.g_CurrentOperationMode);

        // The clown: the curse, the clothes on the dead king, the crown.
        Harness.Boot();
        pose = Get<DeathController>(Crown(), "m_DeathController");
        NPCKillerController clown = Charged(1);
        clown.AFUNC_KillColourBackground_Clown();
        EngineLoop.Run(1.1f);
        Assert.Contains("邪恶的小丑杀害了你，诅咒了你的后代，你失去了王位；", RecordManager.Instance.kingEvent);
        Assert.True(Get<GameObject>(pose, "m_ClothesPrefab").activeSelf);
        Assert.Equal("GetCrown", State(Get<Animator>(clown, "m_Animator")));

        // The woman: the love story.
        Harness.Boot();
        king = Crown();
        Charged(4).AFUNC_KillColourBackground_Woman();
        EngineLoop.Run(1.1f);
        Assert.Contains("你与爱慕你的大臣结为伴侣，过上了幸福的生活；", RecordManager.Instance.kingEvent);
        Assert.True(LevelSceneManager.Instance.gameObject.GetComponentInChildren<StroyLoveScene>() != null);
        Assert.False(king.gameObject.activeSelf || NPCKillerController.Instance.gameObject.activeSelf);

        // The green steward's drink: a new dynasty, the player the killer again.
        Harness.Boot();
        king = Crown();
        Charged(2).AFUNC_KillColourBackground_GreenSteward();
        EngineLoop.Run(1.1f);
        Assert.Contains("你喝下了长生不老药，取代了老国王，建立了属于自己的不灭王朝；", RecordManager.Instance.kingEvent);
        Assert.Equal("Drink", State(king.m_Animator));
        Assert.False(Level.m_AllowOperation);
        // 3.6 s after the drink the king is replaced by a new NPC king, play returns to attack
        // mode, and timeScale 0 marks the summary.
        EngineLoop.Run(3.6f);
        Assert.True(king == null);
        Assert.Equal("NPCKingController(Clone)", NPCKingController.Instance.name);
        Assert.Equal(OperationMode.Attack, Level.g_CurrentOperationMode);
        Assert.Equal(0, Time.timeScale);

        // The red steward's antidote: aging stops, and the next assassin comes.
        Harness.Boot();
        king = Crown();
        NPCKillerController red = Charged(3);
        red.AFUNC_KillColourBackground_RedSteward();
        // 4.7 s after the antidote the health slider is hidden, aging is off and the head shows
        // age frame 0; 5.1 s more and the red steward is gone, with the woman next.
        EngineLoop.Run(4.7f);
        Assert.False(Level.m_HealthSlider.gameObject.activeSelf);
        Assert.False(Get<bool>(king, "m_AllowKingAgeChange"));
        Assert.Same(Get<Sprite[]>(king, "m_ControllerHeadAgeSprites")[0], Get<SpriteRenderer>(king, "m_ControllerHeadSpriteRenderer").sprite);
        Assert.True(Level.m_AllowOperation && Level.g_AllowControllerMove);
        EngineLoop.Run(5.1f);
        Assert.True(red == null);
        Assert.Equal("NPCKillerController_Woman(Clone)", NPCKillerController.Instance.name);
    }

    [Fact]
    public void TheJailCutscenePansToThePrisonerAndBack()
    {
        PlayerPrefs.SetInt("GuideState", 1);
        Play();
        JailScene jail = LevelSceneManager.Instance.g_JailScene;
        Down();
        EngineLoop.Run(0.2f);
        NPCKingController.Instance.AFUNC_LeftLook();
        Up();
        EngineLoop.Run(1.8f);
        Assert.True(jail.gameObject.activeSelf);
        // The prisoner shown is the BlackKiller's, indexed by the enum's value; between 1 and 3
        // skeletons are shown.
        Assert.True(Get<GameObject[]>(jail, "m_ControllerJailPrefabs")[(int)PlayerController.BlackKiller].activeSelf);
        Assert.InRange(Get<GameObject[]>(jail, "m_SkeletonObjects").Count(s => s.activeSelf), 1, 3);
        // Camera.main is the first enabled camera on an active object tagged MainCamera; a y
        // between 10 and 20 means it has panned up to the jail.
        Assert.InRange(Camera.main.transform.position.y, 10, 20);
        // The precision argument 1 compares the two x values rounded to one decimal place.
        Assert.Equal(jail.transform.position.x, Camera.main.transform.position.x, 1);

        EngineLoop.Run(4);
        Assert.InRange(Camera.main.transform.position.y, -0.3f, 0.3f);
        Assert.True(CameraMove.Instance.enabled && Level.m_AllowOperation);
        Assert.Equal(GameScene.Lobby, Level.g_CurrentGameScene);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("StartTipPanel(Clone)/descTip/descTip: 2年后", Harness.Screen());
    }

    [Fact]
    public void TheRespawnOfferRevivesEndsOrCloses()
    {
        PlayerPrefs.SetInt("GuideState", 2);
        Harness.StartLife();
        GameManager.Instance.StartAssassinate();
        EngineLoop.Run(1.5f);
        Down();
        EngineLoop.Run(0.2f);
        NPCKingController.Instance.AFUNC_LeftLook();
        Up();
        EngineLoop.Run(6);
        RespawnUIPanel respawn = Harness.Panel<RespawnUIPanel>();
        Assert.True(respawn.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // Each button is tried from the same paused state: timeScale is set back to 0 and the
        // panel re-entered before each press.
        foreach (System.Action button in new System.Action[] { respawn.OnRespawnBtnClick, respawn.OnCloseBtnClick, respawn.OnCancleBtnClick })
        {
            Time.timeScale = 0;
            respawn.OnEnter();
            EngineLoop.Run(0.3f);
            button();
            EngineLoop.Run(0.3f);
            Assert.Equal(1, Time.timeScale);
            Assert.False(respawn.gameObject.activeSelf);
            // Only cancel ends the life: the summary.
            Assert.Equal(button == respawn.OnCancleBtnClick, Harness.Screen().Contains("RecordTipPanel"));
        }
    }

    [Fact]
    public void CrossingAPointAddsAChunkKeepingTwoAndTheDoorStartsTheKingStory()
    {
        KingController king = Crown();
        Transform lobby = Level.g_LobbySceneTransform;
        NextScenePoint first = lobby.GetChild(0).gameObject.GetComponentInChildren<NextScenePoint>();
        GameObject stranger = new GameObject("Stranger");
        // A collider on an object other than the king must not trigger the point; only the king's
        // collider removes it on the next step.
        Call(first, "OnTriggerEnter2D", stranger.AddComponent<Collider2D>());
        Collider2D player = king.GetComponent<Collider2D>();
        Call(first, "OnTriggerEnter2D", player);
        EngineLoop.Step();
        Assert.True(first == null);
        Level.m_HealthSlider.value = 50;
        // Health 50 here gives a KingStoryLobbyScene chunk; the lobby keeps two chunks 42 apart
        // (42 and 84), and the next crossing drops the oldest and places the new one at 84 + 42 =
        // 126.
        Call(lobby.GetChild(1).gameObject.GetComponentInChildren<NextScenePoint>(), "OnTriggerEnter2D", player);
        EngineLoop.Step();
        Assert.Equal(2, lobby.childCount);
        Assert.Equal(new[] { "LobbyScene(Clone)", "KingStoryLobbyScene(Clone)" }, new[] { lobby.GetChild(0).name, lobby.GetChild(1).name });
        Assert.Equal(new[] { 42f, 84f }, new[] { lobby.GetChild(0).localPosition.x, lobby.GetChild(1).localPosition.x });
        Level.m_HealthSlider.value = 60;
        // With the health slider hidden and health 60, the new chunk is still a
        // KingStoryLobbyScene.
        Level.m_HealthSlider.gameObject.SetActive(false);
        Call(lobby.GetChild(1).gameObject.GetComponentInChildren<NextScenePoint>(), "OnTriggerEnter2D", player);
        EngineLoop.Step();
        Assert.Equal(new[] { "KingStoryLobbyScene(Clone)", "KingStoryLobbyScene(Clone)" }, new[] { lobby.GetChild(0).name, lobby.GetChild(1).name });
        Assert.Equal(126, lobby.GetChild(1).localPosition.x);

        // The door starts the colour fade; 1.1 s later the king story scene exists and the king
        // and assassin are hidden.
        Call(lobby.GetChild(0).gameObject.GetComponentInChildren<EnterKingStoryScenePoint>(), "OnTriggerEnter2D", player);
        Assert.True(ColourBackground.Instance.gameObject.activeSelf);
        EngineLoop.Run(1.1f);
        StoryKingScene story = LevelSceneManager.Instance.gameObject.GetComponentInChildren<StoryKingScene>();
        Assert.NotNull(story);
        Assert.False(king.gameObject.activeSelf || NPCKillerController.Instance.gameObject.activeSelf);
        Assert.True(Get<RestartUIGroup>(Level, "m_RestartUIGroup").gameObject.activeSelf);
    }

    [Fact]
    public void TheStoryScenesSetTheCameraAndTheHead()
    {
        Crown();
        CameraMove camera = CameraMove.Instance;
        // Health 30 is expected to pick head sprite 1 in the love scene.
        Level.m_HealthSlider.value = 30;
        LevelSceneManager.Instance.StartStoryScene(StorySceneType.Love);
        EngineLoop.Step();
        StroyLoveScene love = LevelSceneManager.Instance.gameObject.GetComponentInChildren<StroyLoveScene>();
        Assert.Same(Get<Sprite[]>(love, "m_HeadAgeSprites")[1], Get<SpriteRenderer>(love, "m_HeadSpriteRenderer").sprite);
        Assert.Same(Get<GameObject>(love, "m_SceneCamreaTargetPoint"), camera.m_CameraTarget);
        Assert.True(camera.m_SyncHeight);
        Assert.False(Level.g_LobbySceneTransform.gameObject.activeSelf || LevelSceneManager.Instance.g_BackgroundMusic.enabled);

        LevelSceneManager.Instance.StartStoryScene(StorySceneType.WC);
        EngineLoop.Step();
        StoryWCScene wc = LevelSceneManager.Instance.gameObject.GetComponentInChildren<StoryWCScene>();
        Assert.Same(Get<GameObject>(wc, "m_SceneCamreaTargetPoint"), camera.m_CameraTarget);

        // Turned off first, so the king story is seen to set the camera height, 29.8, itself.
        camera.m_SyncHeight = false;
        LevelSceneManager.Instance.StartStoryScene(StorySceneType.King);
        EngineLoop.Step();
        StoryKingScene king = LevelSceneManager.Instance.gameObject.GetComponentInChildren<StoryKingScene>();
        GameObject second = Get<GameObject>(king, "m_Scene2_KingController");
        Assert.True(Get<GameObject>(king, "m_Scene1_KingController").activeSelf);
        Assert.Same(Get<GameObject>(king, "m_Scene1_KingController"), camera.m_CameraTarget);
        Assert.Equal(29.8f, camera.transform.position.y);
        king.AFUNC_ChangeScene2();
        // The switch lands between 0.9 and 1.1 s: the second king appears, the first is hidden,
        // and the camera follows the second.
        EngineLoop.Run(0.9f);
        Assert.False(second.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.True(second.activeSelf);
        Assert.False(Get<GameObject>(king, "m_Scene1_KingController").activeSelf);
        Assert.Same(second, camera.m_CameraTarget);
    }

    [Fact]
    public void TheAssassinsComeInACycleOfFiveOrOfTwoWhenHealthIsLow()
    {
        Object.Instantiate(Level.g_KingController, GameManager.Instance.AssassinateRoot.transform);
        EngineLoop.Step();
        // Destroys any current assassin, steps so it is gone, spawns one and returns its name
        // without the prefix and (Clone), or "none" when nothing came.
        string Next()
        {
            if (NPCKillerController.Instance != null)
            {
                Object.Destroy(NPCKillerController.Instance.gameObject);
                EngineLoop.Step();
            }
            Level.CreateRandomNPCKiller();
            return NPCKillerController.Instance != null ? NPCKillerController.Instance.name.Replace("NPCKillerController_", "").Replace("(Clone)", "") : "none";
        }
        Assert.Equal(new[] { "Yellow", "Clown", "GreenSteward", "RedSteward", "Woman", "Yellow" }, Enumerable.Range(0, 6).Select(i => Next()));
        // While one is there, none more comes.
        Level.CreateRandomNPCKiller();
        // Six spawns through a cycle of five leave the index at 1 (six mod five), and the extra
        // call while the Yellow is present leaves it there.
        Assert.Equal(1, Get<int>(Level, "m_CreateNPCKillerIndex"));
        Level.m_HealthSlider.gameObject.SetActive(false);
        // With the health slider hidden, the order goes on Clown, GreenSteward, then Yellow.
        Assert.Equal(new[] { "Clown", "GreenSteward", "Yellow" }, Enumerable.Range(0, 3).Select(i => Next()));

        Level.m_HealthSlider.value = 4;
        // Health 4 with the slider still hidden: the first call spawns none, then Yellow and
        // GreenSteward alternate.
        Assert.Equal(new[] { "none", "Yellow", "GreenSteward", "Yellow" }, Enumerable.Range(0, 4).Select(i => Next()));
    }

    [Fact]
    public void TheDeathPoseShowsTheRingOfTheKingsAgeBand()
    {
        // Pairs of age frame index and expected ring: indexes 0 to 3 give ring 0, 4 gives 1, 5 to
        // 7 give 2, and 8 to 15 give 3.
        foreach ((int index, int year) in new[] { (0, 0), (3, 0), (4, 1), (5, 2), (7, 2), (8, 3), (15, 3) })
        {
            KingController king = Object.Instantiate(Level.g_KingController, GameManager.Instance.AssassinateRoot.transform).GetComponent<KingController>();
            // Sixteen empty sprite slots, so every index up to 15 is in range.
            Set(king, "m_ControllerHeadAgeSprites", new Sprite[16]);
            Set(king, "m_ControllerAgeFrameIndex", index);
            DeathController pose = Get<DeathController>(king, "m_DeathController");
            king.Death(PlayerController.BlackKiller);
            GameObject[] rings = Get<GameObject[]>(pose, "m_YearPerfabs");
            Assert.True(rings[year].activeSelf, index + " → " + year);
            Assert.Equal(1, rings.Count(r => r.activeSelf));
        }
    }

    [Fact]
    public void TheHelpersFollowLockSyncAnimateAndBind()
    {
        Play();
        Transform camera = Camera.main.transform;
        Assert.Equal(NPCKingController.Instance.transform.position.x, camera.position.x);
        // The cast to Vector2 drops z, so this checks that x follows the king and y stays 0.
        Assert.Equal(new Vector2(camera.position.x, 0), (Vector2)camera.position);
        // Without height sync the camera keeps its own z, z lock or not.
        camera.GetComponent<LockPosition>().enabled = false;
        EngineLoop.Run(0.1f);
        Assert.Equal(-10, camera.position.z);
        camera.GetComponent<LockPosition>().enabled = true;
        CameraMove.Instance.m_SyncHeight = true;
        NPCKingController.Instance.transform.position += new Vector3(0, 3, 0);
        EngineLoop.Step();
        // With height sync on and the lock enabled, the camera sits on the king raised by 3, at z
        // -10.
        Assert.Equal(NPCKingController.Instance.transform.position + new Vector3(0, 0, -10), camera.position);
        Level.g_AllowControllerMove = false;
        camera.position = new Vector3(1, 2, 5);
        EngineLoop.Step();
        // Moved by hand with controller move off, it keeps x 1 and y 2, but its z returns to -10.
        Assert.Equal(new Vector3(1, 2, -10), camera.position);

        T Made<T>() where T : Component
        {
            // Added to a new object named after its type, then EngineLoop.Fill gives its empty
            // serialized fields objects to point at.
            T made = new GameObject(typeof(T).Name).AddComponent<T>();
            EngineLoop.Fill(made);
            return made;
        }
        SyncSpriteRenderer sync = Made<SyncSpriteRenderer>();
        // Resources.Load<Sprite> caches under "sprite:Sync", so the later Load returns this same
        // blank Sprite and Assert.Same can compare them.
        Get<SpriteRenderer>(sync, "m_Target").sprite = Resources.Load<Sprite>("Sync");
        FrameAnimController frames = Made<FrameAnimController>();
        RandomActive groups = Made<RandomActive>();
        TimeDestroyObject timed = Made<TimeDestroyObject>();
        ControllerJailPrefab prisoner = Made<ControllerJailPrefab>();
        prisoner.ChangeSprite(2);
        Assert.Same(Get<Sprite[]>(prisoner, "m_Sprites")[2], Get<SpriteRenderer>(prisoner, "m_SpriteRenderer").sprite);
        EngineLoop.Run(0.05f);
        Assert.Same(Resources.Load<Sprite>("Sync"), Get<SpriteRenderer>(sync, "m_SpriteRenderer").sprite);
        // 0.05 s is three frames of 1/60 s; by then the frame animation is expected to show sprite
        // index 2.
        Assert.Same(Get<Sprite[]>(frames, "m_Sprites")[2], Get<SpriteRenderer>(frames, "m_SpriteRenderer").sprite);
        Assert.Equal(1, Get<GameObject[]>(groups, "m_ActiveGroups").Count(g => g.activeSelf));
        // Of two groups, either can be shown.
        int lastShown = 0;
        // Twenty two-group pickers under the fixed seed; the range 1 to 19 demands that each of
        // the two groups comes up at least once.
        for (int i = 0; i < 20; i++)
        {
            RandomActive pick = Made<RandomActive>();
            GameObject[] pair = Get<GameObject[]>(pick, "m_ActiveGroups").Take(2).ToArray();
            Set(pick, "m_ActiveGroups", pair);
            EngineLoop.Step();
            lastShown += pair[1].activeSelf ? 1 : 0;
        }
        Assert.InRange(lastShown, 1, 19);

        ColourBackground.Instance.Show(Color.black, 0.1f, 1);
        UnityEngine.UI.Image fade = Get<UnityEngine.UI.Image>(ColourBackground.Instance, "m_Image");
        EngineLoop.Run(0.5f);
        // After 0.5 s the fade image's alpha has reached 1; one second more and the background has
        // hidden itself.
        Assert.True(fade.color.a >= 1);
        EngineLoop.Run(1);
        Assert.False(ColourBackground.Instance.gameObject.activeSelf);

        IPointer pointer = Made<IPointer>();
        bool clicked = false;
        pointer.onClick = () => clicked = true;
        pointer.OnPointerClick(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(108, 192) });
        Assert.True(clicked);
        // The pointer's position is the click's scaled by 2/3: 108 × 2/3 = 72 and 192 × 2/3 = 128.
        Assert.Equal(new Vector2(72, 128), pointer.position);

        Camera ui = new GameObject("UICamera").AddComponent<Camera>();
        Canvas canvas = new GameObject("SceneCanvas").AddComponent<Canvas>();
        canvas.gameObject.AddComponent<CanvasCamHelper>();
        foreach (string channel in new[] { "4399", "oppo" })
        {
            // Only the "4399" value keeps the Icon active; the variable is cleared after the loop
            // so later code sees none.
            System.Environment.SetEnvironmentVariable("TJAPP_CHANNEL", channel);
            Icon icon = Made<Icon>();
            EngineLoop.Step();
            Assert.Equal(channel == "4399", icon.gameObject.activeSelf);
        }
        System.Environment.SetEnvironmentVariable("TJAPP_CHANNEL", null);
        // CanvasCamHelper is expected to have given the canvas the camera named UICamera as its
        // worldCamera.
        Assert.Same(ui, canvas.worldCamera);
        EngineLoop.Run(58);
        // The timed object outlives 58 s more of play but is gone one second later.
        Assert.True(timed != null);
        EngineLoop.Run(1);
        Assert.True(timed == null);
    }
}
