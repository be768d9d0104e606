/*
 * Runs one level from a static Instance. Setting g_CurrentOperationMode resets both sliders and
 * shows only the one for the new mode. Setting g_CurrentIsDiscover tells the killer whether the
 * king looked back while the weapon was raised. UI pointer events set m_PointerIsDown, which
 * Update reads every frame. In Attack mode, holding the pointer fills the attack slider while the
 * killer is close enough, and a full slider fires the shot. In Defense mode, the health slider
 * drains while the pointer is up, and the king dies at zero. The class also rotates NPC killer
 * spawns, starts the king story, and plays one-shot 2D sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;
    public bool IsGameOver;
    public GameObject guideGo;
    public Text guideTxt;
    public bool guide;
    /// <summary>
    /// The setter calls the change handler on every assignment, even when the value is unchanged,
    /// so both sliders are reset each time.
    /// </summary>
    public OperationMode g_CurrentOperationMode
    {
        get
        {
            return m_CurrentOperationMode;
        }
        set
        {
            m_CurrentOperationMode = value;
            OnCurrentOperationModeChange(m_CurrentOperationMode);
        }
    }
    private OperationMode m_CurrentOperationMode;
    /// <summary>
    /// Every assignment goes to OnKingDiscoverStatusChange, which needs KillerController.Instance
    /// to exist.
    /// </summary>
    public bool g_CurrentIsDiscover
    {
        get
        {
            return m_CurrentIsDiscover;
        }
        set
        {
            m_CurrentIsDiscover = value;
            OnKingDiscoverStatusChange(m_CurrentIsDiscover);
        }
    }
    private bool m_CurrentIsDiscover;
    /// <summary>
    /// Written only by the pointer-down and pointer-up handlers; read by Update and by the
    /// discovery handler.
    /// </summary>
    public bool m_PointerIsDown;
    public GameScene g_CurrentGameScene;
    public Transform g_LobbySceneTransform;
    [SerializeField]
    private RestartUIGroup m_RestartUIGroup;

    [SerializeField]
    private Color m_SliderStatusChangeColour;

    public bool g_CameraSceneMove = true;
    public bool m_AllowOperation = true;
    public float g_ControllerMoveSpeed = 2;
    public float g_ControllerMoveSpeedFast = 3;
    public float g_ControllerDistanceLimit = 2;
    public float g_AllowKingLeftLookTime = 2.5f;
    public bool g_AllowControllerMove = true;
    public Slider m_AttackSlider;
    public Slider m_HealthSlider;
    public float m_AttackSliderMoveSpeed = 1.3f;
    public float m_HealthSliderMoveSpeed = 1;
    public float m_KillerAttackHandMoveSpeed = 1;

    /// <summary>
    /// Rotation position shared by both branches of CreateRandomNPCKiller.
    /// </summary>
    private int m_CreateNPCKillerIndex;

    [Header("Prefab List")]
    public GameObject g_KingController;
    public GameObject g_KillerController;
    public GameObject g_NPCKingController_Yellow;
    public GameObject g_NPCKingController_GreenSteward;
    public GameObject g_NPCKillerController_Yellow;
    public GameObject g_NPCKillerController_GreenSteward;
    public GameObject g_NPCKillerController_RedSteward;
    public GameObject g_NPCKillerController_Clown;
    public GameObject g_NPCKillerController_Woman;

    public GameObject g_ArmyGroupController;
    void Awake()
    {
        Instance = this;
        // The guide is active only while GuideState is still 0. NPCKingController.Death stores 1,
        // so later loads start without the guide.
        guide = PlayerPrefs.GetInt("GuideState",0)==0;
    }

    /// <summary>
    /// Spawns the player killer under AssassinateRoot, 5 units left of the king; this requires
    /// KingController.Instance.
    /// </summary>
    public void InitSpawnSkiller()
    {
        GameObject spawnKillerObject = Instantiate(g_KillerController, GameManager.Instance.AssassinateRoot.transform);
        Vector3 temp = KingController.Instance.transform.position;
        temp.x -= 5;
        spawnKillerObject.transform.position = temp;
    }

    void Update()
    {
        // Accumulates scaled time on every frame, even when operation is disabled, until
        // OnGameOver disables this component.
        GameManager.Instance.GameTimer += Time.deltaTime;
        // Holding C runs the game at ten times speed, and releasing it restores normal speed.
        if (Input.GetKey(KeyCode.C))
        {
            Time.timeScale = 10;
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            Time.timeScale = 1;
        }

        // While operation is disallowed, both the slider logic and the death check below are
        // skipped.
        if(!m_AllowOperation)
        {
            return;
        }
        switch (g_CurrentOperationMode)
        {
            case OperationMode.Attack:
                if (m_PointerIsDown)
                {
                    // Returning here also skips the health death check for this frame.
                    if (Vector3.Distance(KillerController.Instance.transform.position, NPCKingController.Instance.transform.position) >= g_ControllerDistanceLimit)
                    {
                        return;
                    }
                    if (m_AttackSlider.value < 100)
                    {
                        // With GuideState 1, every frame in which the slider is at 40 or more and
                        // below 100 calls OnInGuide again.
                        if(PlayerPrefs.GetInt("GuideState", 0) == 1)
                        {
                            if(m_AttackSlider.value >= 40 && NPCKingController.Instance != null)
                            {
                                NPCKingController.Instance.OnInGuide();
                                guide = false;
                                guideGo.SetActive(false);
                            }
                        }
                        // During a safe stay the slider and the hand freeze, but the guide step
                        // above still runs.
                        if (KillerController.Instance.m_IsSafeStayOperation)
                        {
                            return;
                        }
                        // At the default speed of 1.3 per second, filling from 0 to 100 takes
                        // about 77 seconds of scaled time.
                        m_AttackSlider.value += m_AttackSliderMoveSpeed * Time.deltaTime;
                        // Rotates by a fixed amount per frame rather than per second, so the
                        // hand's speed depends on frame rate.
                        KillerController.Instance.m_MHandTransform.Rotate(Vector3.forward * m_KillerAttackHandMoveSpeed);
                    }
                    else
                    {
                        // OnAttackSliderValueMax clears m_AllowOperation, so the shot fires only
                        // once per fill.
                        OnAttackSliderValueMax();
                    }
                }
                break;
            case OperationMode.Defense:
                {
                    // Health drains only while the pointer is up. At the default speed of 1 per
                    // second, a full slider empties in 100 seconds.
                    if (m_HealthSlider.value > 0)
                    {
                        if (m_PointerIsDown)
                        {
                            return;
                        }
                        m_HealthSlider.value -= m_HealthSliderMoveSpeed * Time.deltaTime;
                    }
                }
                break;
        }

        // This check runs in any mode once the health slider is visible and empty. Clearing
        // m_AllowOperation makes the early return above skip it from the next frame on, so it runs
        // only once.
        if (m_HealthSlider.gameObject.activeSelf && m_HealthSlider.value <= 0 && KingController.Instance!=null)
        {
            IsGameOver = true;
            CameraMove.Instance.enabled = false;
            Instance.m_AllowOperation = false;
            Instance.g_AllowControllerMove = false;
            RecordManager.Instance.kingEvent.Add("没有人能接近你，但你最终倒在了年龄上；");
            KingController.Instance.m_Animator.Play("Death");
        }
    }

    /// <summary>
    /// Sets both values first, so modes other than Attack and Defense still reset the sliders but
    /// leave their visibility unchanged.
    /// </summary>
    void OnCurrentOperationModeChange(OperationMode _CurrentOperationMode)
    {
        m_AttackSlider.value = 0;
        m_HealthSlider.value = 100;
        switch (_CurrentOperationMode)
        {
            case OperationMode.Attack:
                m_AttackSlider.gameObject.SetActive(true);
                m_HealthSlider.gameObject.SetActive(false);
                m_AttackSlider.value = 0;

                break;
            case OperationMode.Defense:
                m_AttackSlider.gameObject.SetActive(false);
                m_HealthSlider.gameObject.SetActive(true);
                m_HealthSlider.value = 100;
                break;
        }
    }

    /// <summary>
    /// A true value acts only in Attack mode, where the pointer state decides between the unsafe
    /// and the safe response. A false value always ends the safe response.
    /// </summary>
    void OnKingDiscoverStatusChange(bool _IsDiscover)
    {
        if (_IsDiscover)
        {
            if (g_CurrentOperationMode == OperationMode.Attack)
            {
                if (m_PointerIsDown)
                {
                    KillerController.Instance.OnNonSafeKingDiscoverFunction();
                }
                else
                {
                    KillerController.Instance.OnSafeKingDiscoverFunction();
                }
            }
        }
        else
        {
            KillerController.Instance.OnSafeKingDiscoverFunctionOver();
        }
    }

    /// <summary>
    /// Receives the UI pointer-down event. The flag is set before the game-over checks, so Update
    /// still sees the press after the game has ended.
    /// </summary>
    public void OnEventTriggerPointerDown(UnityEngine.EventSystems.BaseEventData _Data)
    {
        if(guide)
        {
            guideTxt.transform.localPosition = new Vector3(0, 960, 0);
            guideTxt.text = "进度条满可敲晕国王";
        }
        m_PointerIsDown = true;

        switch (g_CurrentOperationMode)
        {
            case OperationMode.Attack:
                {
                    if(Instance.IsGameOver)
                        return;
                    if (KillerController.Instance.m_IsSafeStayOperation)
                    {
                        return;
                    }
                    LevelManager.Play2DAudioClips(LevelAssetManager.Instance.g_AudioClips[2]);
                }
                break;
            case OperationMode.Defense:
                {
                    if(Instance.IsGameOver)
                        return;
                    // In Defense mode, holding the pointer makes the player's king look left.
                    KingController.Instance.LeftLookDiscover();
                }
                break;
        }
    }

    /// <summary>
    /// Releasing before the slider is full resets the slider and the hand angle, except during a
    /// safe stay. Once the slider is full, the value is kept for the shot.
    /// </summary>
    public void OnEventTriggerPointerUp(UnityEngine.EventSystems.BaseEventData _Data)
    {
        if(guide)
        {
            guideTxt.transform.localPosition = new Vector3(0, 182, 0);
            guideTxt.text = "长按屏幕举起武器";
        }
        m_PointerIsDown = false;
        switch (g_CurrentOperationMode)
        {
            case OperationMode.Attack:
                {
                    if(Instance.IsGameOver)
                        return;
                    if (m_AttackSlider.value < 100)
                    {
                        if (KillerController.Instance.m_IsSafeStayOperation)
                        {
                            return;
                        }
                        m_AttackSlider.value = 0;
                        KillerController.Instance.m_MHandTransform.eulerAngles = new Vector3(0, 0, KillerController.Instance.m_DefaultMHandAngle);
                    }
                }
                break;
            case OperationMode.Defense:
                {
                    if(Instance.IsGameOver)
                        return;
                    KingController.Instance.LeftLookDiscoverOver();
                }
                break;
        }
    }

    /// <summary>
    /// Operation stays disabled after the shot; nothing in this class turns it back on.
    /// </summary>
    void OnAttackSliderValueMax()
    {
        m_AllowOperation = false;

        KillerController.Instance.Shot();
        StartCoroutine(OnAttackSliderValueMaxFunction());
        guideGo.SetActive(false);
    }

    /// <summary>
    /// Ignored once the king's visible health has reached zero, so a dead king cannot enter. The
    /// scene switch is scheduled 1 second after the black colour starts.
    /// </summary>
    public void OnKingEnterKingStoryLobbyDoor()
    {
        if (m_HealthSlider.gameObject.activeSelf && m_HealthSlider.value <= 0)
        {
            return;
        }
        ColourBackground.Instance.Show(Color.black, 0.1f, 1f);
        Invoke("INVOKE_KingStoryScene", 1);
    }

    /// <summary>
    /// StartStoryScene calls OnGameOver, which disables this component, before the kings are
    /// hidden.
    /// </summary>
    void INVOKE_KingStoryScene()
    {
        LevelSceneManager.Instance.StartStoryScene(StorySceneType.King);
        KingController.Instance.gameObject.SetActive(false);
        if (NPCKillerController.Instance != null)
            NPCKillerController.Instance.gameObject.SetActive(false);
        Debug.LogError("INVOKE_KingStoryScene");
    }


    /// <summary>
    /// Disabling the component stops Update entirely, including the timer and the speed-up key.
    /// </summary>
    public void OnGameOver()
    {
        guideGo.SetActive(false);
        m_RestartUIGroup.gameObject.SetActive(true);
        m_AttackSlider.gameObject.SetActive(false);
        m_HealthSlider.gameObject.SetActive(false);
        enabled = false;
    }

    /// <summary>
    /// Keeps the slider full for 3 seconds of scaled time, then empties it.
    /// </summary>
    IEnumerator OnAttackSliderValueMaxFunction()
    {
        StartCoroutine(TempChangeSliderStatusColour(m_AttackSlider));
        yield return new WaitForSeconds(3);
        m_AttackSlider.value = 0;
    }

    /// <summary>
    /// Runs for about 0.9 seconds, in three waits of 0.3 seconds each.
    /// </summary>
    IEnumerator TempChangeSliderStatusColour(Slider _Slider)
    {
        ColorBlock sourceBlock = _Slider.colors;
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Only one NPC killer exists at a time. At 5 health or more, spawns rotate through five types;
    /// below 5, they rotate through two. Both branches share the index. For example, if the index
    /// is 3 when health drops below 5, no case matches and nothing spawns, and the index goes to 4
    /// and then wraps to 0.
    /// </summary>
    public void CreateRandomNPCKiller()
    {
        if (NPCKillerController.Instance != null)
        {
            return;
        }
        GameObject createObject = null;
        if (m_HealthSlider.value >= 5)
        {
            switch (m_CreateNPCKillerIndex)
            {
                case 0:
                    createObject = Instantiate(g_NPCKillerController_Yellow, GameManager.Instance.AssassinateRoot.transform);
                    break;
                case 1:
                    createObject = Instantiate(g_NPCKillerController_Clown, GameManager.Instance.AssassinateRoot.transform);
                    break;
                case 2:
                    createObject = Instantiate(g_NPCKillerController_GreenSteward, GameManager.Instance.AssassinateRoot.transform);
                    break;
                case 3:
                    // When the health slider is hidden, slot 3 spawns the Yellow killer instead of
                    // the Red Steward.
                    if (!m_HealthSlider.gameObject.activeSelf)
                        createObject = Instantiate(g_NPCKillerController_Yellow, GameManager.Instance.AssassinateRoot.transform);
                    else
                        createObject = Instantiate(g_NPCKillerController_RedSteward, GameManager.Instance.AssassinateRoot.transform);
                    break;
                case 4:
                    createObject = Instantiate(g_NPCKillerController_Woman, GameManager.Instance.AssassinateRoot.transform);
                    break;
            }

            {
                m_CreateNPCKillerIndex++;
                if (m_CreateNPCKillerIndex >= 5)
                {
                    m_CreateNPCKillerIndex = 0;
                }
            }

        }
        else
        {
            switch (m_CreateNPCKillerIndex)
            {
                case 0:
                    createObject = Instantiate(g_NPCKillerController_Yellow, GameManager.Instance.AssassinateRoot.transform);
                    break;
                case 1:
                    createObject = Instantiate(g_NPCKillerController_GreenSteward, GameManager.Instance.AssassinateRoot.transform);
                    break;
            }

            {
                m_CreateNPCKillerIndex++;
                if (m_CreateNPCKillerIndex >= 2)
                {
                    m_CreateNPCKillerIndex = 0;
                }
            }
        }



        // Reads the king's position even when nothing was created, so KingController.Instance must
        // exist. A new killer is placed 5 units to the king's left.
        Vector3 temp = KingController.Instance.transform.position;
        temp.x -= 5;
        if (createObject != null)
        {
            createObject.transform.position = temp;
        }
    }

    /// <summary>
    /// Returns null for a null clip. Otherwise it builds a temporary object with a non-spatial
    /// source, plays it only if sound is on, and destroys the object after the clip's length,
    /// whether or not it played.
    /// </summary>
    public static AudioSource Play2DAudioClips(AudioClip Clip, float volume = 1)
    {
        if (Clip == null)
            return null;
        GameObject obj = new GameObject(Clip.name);
        obj.transform.position = Vector3.zero;
        AudioSource m_AudioSource = obj.AddComponent<AudioSource>();
        m_AudioSource.clip = Clip;
        m_AudioSource.volume = volume;
        m_AudioSource.spatialBlend = 0;
        if (SoundControl.Instance.SoundOpen)
        {
            m_AudioSource.Play();
        }
        Destroy(obj, Clip.length);
        return m_AudioSource;
    }


}
