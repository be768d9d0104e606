/*
 * Runs the NPC killer that trails KingController. While attacking and within the distance limit it
 * fills its own attack value and swings the hand; at 100 it shoots once. The kill animation's
 * events then pick an outcome by killer type: headshot with a new KillerController, a drink handed
 * to the king, a love story, or the clown's crown. When the king looks left,
 * OnKingDiscoverFunction chooses between a harmless stay and DiscoverJail, which freezes the
 * killer, requests the army prefab, counts the capture and requests the next NPC killer.
 */
using UnityEngine;

public class NPCKillerController : MonoBehaviour
{
    public static NPCKillerController Instance;

    public PlayerController m_PlayerController;

    [HideInInspector]
    public float m_DefaultMHandAngle;

    /// <summary>
    /// 帽子transform
    /// </summary>
    public Transform m_MHandTransform;

    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private SpriteRenderer m_HeadSpriteRenderer;
    [SerializeField]
    private Sprite[] m_HeadLevelSprites;

    public bool m_AllowControllerMove = true;

    /// <summary>
    /// Multiplier on the per-frame hand rotation while attacking; its sign sets the swing
    /// direction.
    /// </summary>
    [SerializeField]
    private float m_AttackHandRotateOffset;

    /// <summary>
    /// 是否已经被攻击
    /// </summary>
    private bool m_IsAttacked;

    /// <summary>
    /// 攻击操作
    /// </summary>
    private bool m_AttackOperation;

    /// <summary>
    /// Threshold on a 0 to 10 roll in OnKingDiscoverFunction; at the default 6, a roll of 6 or more
    /// (about 40%) means a safe stay when the hand is at 100 degrees or less.
    /// </summary>
    [SerializeField]
    [Range(0, 10)]
    private float m_SafeDiscoverLimit = 6;

    /// <summary>
    /// 攻击弹框值
    /// </summary>
    private float m_AttackSliderValue;

    /// <summary>
    /// Nonzero freezes the hand at this Z angle and makes Update return at once, which also halts
    /// attacking, shooting and movement; zero means free.
    /// </summary>
    private float m_SyncMHandAngle;

    /// <summary>
    /// 已经被抓进监狱
    /// </summary>
    private bool m_IsJailed;

    [SerializeField]
    private GameObject m_StayGameObject;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        m_DefaultMHandAngle = m_MHandTransform.eulerAngles.z;
        // Attacking is on from the first frame; Stay, StopAttack and DiscoverJail turn it off.
        m_AttackOperation = true;
    }
   
    private void Update()
    {
        if (m_SyncMHandAngle != 0)
        {
            Vector3 syncAngle = m_MHandTransform.eulerAngles;
            syncAngle.z = m_SyncMHandAngle;
            m_MHandTransform.eulerAngles = syncAngle;
            return;
        }

        if (m_AttackOperation)
        {
            // Example: at a slider speed of 20 per second the value climbs from 0 to 100 in five
            // seconds within range; the hand step is applied per frame, without deltaTime.
            if (Vector3.Distance(KingController.Instance.transform.position, transform.position)
                  < LevelManager.Instance.g_ControllerDistanceLimit)
            {
                m_AttackSliderValue += LevelManager.Instance.m_AttackSliderMoveSpeed * Time.deltaTime;
                m_MHandTransform.Rotate(Vector3.forward * LevelManager.Instance.m_KillerAttackHandMoveSpeed * m_AttackHandRotateOffset);
            }
        }

        // Head tiers are below 35, 35 up to 70, and 70 to 100; the check on the first sprite skips
        // this for killers without tier art.
        if(m_HeadLevelSprites[0]!=null)

        {
            if (m_AttackSliderValue >= 0 && m_AttackSliderValue < 35)
            {
                m_HeadSpriteRenderer.sprite = m_HeadLevelSprites[0];
            }
            else if (m_AttackSliderValue >= 35 && m_AttackSliderValue < 70)
            {
                m_HeadSpriteRenderer.sprite = m_HeadLevelSprites[1];
            }
            else if (m_AttackSliderValue >= 70 && m_AttackSliderValue <= 100)
            {
                m_HeadSpriteRenderer.sprite = m_HeadLevelSprites[2];
            }
        }
        //调控弹框，攻击操作
        if (m_AttackSliderValue >= 100)
        {
            // Reaching 100 fires Shot once; Shot's StopAttack zeroes the value and ends the
            // attack, and m_IsAttacked stops any later return to 100 from shooting again.
            if (m_IsAttacked)
            {
                return;
            }
            if (!m_IsAttacked)
            {
                m_IsAttacked = true;
                Shot();
                return;
            }
        }

        //允许控制器移动
        if (LevelManager.Instance.g_AllowControllerMove)
        {
            // Movement needs the global flag, this killer's own flag (which the red drink clears)
            // and a living king.
            if (!m_AllowControllerMove)
            {
                return;
            }
            if (!KingController.Instance)
            {
                return;
            }
            if (Vector3.Distance(transform.position, KingController.Instance.transform.position)
                >= LevelManager.Instance.g_ControllerDistanceLimit)
            {
                transform.Translate(Vector2.right * LevelManager.Instance.g_ControllerMoveSpeedFast * Time.deltaTime);
            }
            else
            {
                transform.Translate(Vector2.right * LevelManager.Instance.g_ControllerMoveSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// 开始攻击
    /// </summary>
    private void StartAttack()
    {
        CancelInvoke(nameof(StartAttack));
        Invoke(nameof(StartAttack), Random.Range(2f, 6f));
        //如果不可以攻击
        if (!m_AttackOperation)
        {
            CancelInvoke(nameof(StartAttack));
            Invoke(nameof(StartAttack), Random.Range(2f, 6f));
            return;
        }

        //被杀了
        if (m_IsAttacked)
        {
            CancelInvoke(nameof(StartAttack));
            Invoke(nameof(StartAttack), Random.Range(2f, 6f));
            return;
        }

        m_AttackOperation = true;
        m_AttackSliderValue = 0;
    }

    /// <summary>
    /// 停止攻击
    /// </summary>
    private void StopAttack()
    {
        // Ending an attack restores the default hand angle, the walk animation and a zero attack
        // value; a second call does nothing.
        if (!m_AttackOperation)
        {
            return;
        }
        m_AttackOperation = false;
        //恢复到初始角度
        m_MHandTransform.eulerAngles = new Vector3(0, 0, m_DefaultMHandAngle);
        m_Animator.Play("Walk");
        m_AttackSliderValue = 0;
    }

    /// <summary>
    /// 射击
    /// </summary>
    private void Shot()
    {
        // Capture the angle before StopAttack resets it, so Clown and GreenDrinkSteward fire with
        // the hand where it stopped while other types snap back to the default.
        float handAngle = m_MHandTransform.eulerAngles.z;
        StopAttack();
        
        switch (m_PlayerController)
        {
            //小丑杀人换装
            case PlayerController.Clown:
            case PlayerController.GreenDrinkSteward:
                m_MHandTransform.eulerAngles = new Vector3(0, 0, handAngle);
                break;
            default:
                m_MHandTransform.eulerAngles = new Vector3(0, 0, m_DefaultMHandAngle);
                break;
        }

        m_Animator.Play("Kill");
    }

    #region 动画事件

    /// <summary>
    /// Animation events: each flashes the screen and, one second later, runs the outcome for this
    /// killer type.
    /// </summary>
    public void AFUNC_KillColourBackground()
    {
        ColourBackground.Instance.Show(Color.red, 0.1f, 1);
        Invoke(nameof(AFUNC_KilledChangeSkin), 1);
    }

    public void AFUNC_KillColourBackground_Woman()
    {
        ColourBackground.Instance.Show(Color.white, 0.1f, 1);
        Invoke(nameof(AFUNC_KilledLoveScene), 1);
    }

    public void AFUNC_KillColourBackground_Clown()
    {
        ColourBackground.Instance.Show(Color.red, 0.1f, 1);
        Invoke(nameof(AFUNC_WCScene), 1);
    }

    public void AFUNC_KillColourBackground_GreenSteward()
    {
        // Saving the angle freezes the hand and stops Update until the drink is handed over.
        m_SyncMHandAngle = m_MHandTransform.eulerAngles.z;
        ColourBackground.Instance.Show(Color.white, 0.1f, 1);
        Invoke(nameof(AFUNC_GiveGreenDrink), 1);
    }

    public void AFUNC_KillColourBackground_RedSteward()
    {
        m_SyncMHandAngle = m_MHandTransform.eulerAngles.z;
        ColourBackground.Instance.Show(Color.white, 0.1f, 1);
        Invoke(nameof(AFUNC_GiveRedDrink), 1);
    }
    /// <summary>
    /// 将绿色毒药给国王喝下
    /// </summary>
    private void AFUNC_GiveGreenDrink()
    {
        RecordManager.Instance.kingEvent.Add("你喝下了长生不老药，取代了老国王，建立了属于自己的不灭王朝；");
        // From here the hand is pinned at its default angle (a default of exactly 0 releases it
        // instead) while the king drinks and camera, operation and movement are locked.
        m_SyncMHandAngle = m_DefaultMHandAngle;
        KingController.Instance.DrinkGreenWine();
        m_StayGameObject.SetActive(false);
        CameraMove.Instance.enabled = false;
        LevelManager.Instance.m_AllowOperation = false;
        LevelManager.Instance.g_AllowControllerMove = false;
    }
    /// <summary>
    /// 将红色解药给国王喝下
    /// </summary>
    private void AFUNC_GiveRedDrink()
    {
        m_SyncMHandAngle = m_DefaultMHandAngle;
        KingController.Instance.DrinkRedWine();
        m_StayGameObject.SetActive(false);
        CameraMove.Instance.enabled = false;
        LevelManager.Instance.m_AllowOperation = false;
        LevelManager.Instance.g_AllowControllerMove = false;
    }
    /// <summary>
    /// 杀死国王后与大臣的爱情片段
    /// </summary>
    private void AFUNC_KilledLoveScene()
    {
        RecordManager.Instance.kingEvent.Add("你与爱慕你的大臣结为伴侣，过上了幸福的生活；");
        //创建爱情剧情
        LevelSceneManager.Instance.StartStoryScene(StorySceneType.Love);
        // The king and the current NPC killer are hidden, not destroyed, while the love story
        // plays.
        KingController.Instance.gameObject.SetActive(false);
        //杀手消失
        Instance.gameObject.SetActive(false);

    }
    /// <summary>
    /// 杀死国王后执行的的小丑操作
    /// </summary>
    private void AFUNC_WCScene()
    {
        RecordManager.Instance.kingEvent.Add("邪恶的小丑杀害了你，诅咒了你的后代，你失去了王位；");
        // The clown kill uses the clothes variant of the king's death display.
        KingController.Instance.Death(m_PlayerController,true);
        //小丑播放获得皇冠动画
        m_Animator.Play("GetCrown");
    }

    private void AFUNC_GetCrown()
    {
        ColourBackground.Instance.Show(Color.white, 0.1f, 1);
        Invoke(nameof(AFUNC_WCSceneFunction), 1);
    }

    private void AFUNC_WCSceneFunction()
    {
        //创建WC剧情
        LevelSceneManager.Instance.StartStoryScene(StorySceneType.WC);
        Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// 杀死国王后执行
    /// </summary>
    private void AFUNC_KilledChangeSkin()
    {
        // Only YellowKiller leaves a headshot king prefab; other types add none here. A
        // KillerController then appears 3 units to the left, the mode becomes Attack, and the king
        // and this killer are removed.
        KingController.Instance.Death(m_PlayerController);
        //创建爆头国王的预制体
        switch (m_PlayerController)
        {
            case PlayerController.YellowKiller:
                Instantiate(LevelManager.Instance.g_NPCKingController_Yellow, transform.position, transform.rotation, GameManager.Instance.AssassinateRoot.transform);
                break;
            case PlayerController.GreenDrinkSteward:
                break;
        }

        //创建黑衣杀手预制体
        Vector3 killerControllerDefaultPosition = transform.position;
        killerControllerDefaultPosition.x -= 3;
        Instantiate(LevelManager.Instance.g_KillerController, killerControllerDefaultPosition, Quaternion.identity,GameManager.Instance.AssassinateRoot.transform);
        LevelManager.Instance.g_CurrentOperationMode = OperationMode.Attack;      
        Destroy(KingController.Instance.gameObject);
        Destroy(gameObject);
    }

    #endregion

    /// <summary>
    /// 停顿
    /// </summary>
    private void Stay()
    {
        // A jailed killer ignores stay requests; otherwise the hand resets, attacking stops and
        // the attack value drops to 0 until OnKingDiscoverFunctionOver resumes it.
        if (m_IsJailed)
        {
            return;
        }
      
        Vector3 targetMHandAngle = m_MHandTransform.eulerAngles;
        targetMHandAngle.z = m_DefaultMHandAngle;
        m_MHandTransform.eulerAngles = targetMHandAngle;
        m_Animator.Play("Stay");
        m_AttackOperation = false;
        m_AttackSliderValue = 0;
    }

    /// <summary>
    /// 被国王发现后执行的函数
    /// </summary>
    public void OnKingDiscoverFunction()
    {
        if (m_IsJailed)
        {
            return;
        }
        switch (m_PlayerController)
        {
            // Woman and Clown are always caught when seen.
            case PlayerController.Woman:
            case PlayerController.Clown:
                DiscoverJail();
                return;
        }
        float jailValue = Random.Range(0f, 10f);
        // Euler Z lies in 0 to 360; at 100 degrees or less the roll decides, e.g. 7.2 with limit 6
        // stays and 3.1 goes to jail; above 100 the killer always stays.
        if (m_MHandTransform.eulerAngles.z <= 100)
        {
            if (jailValue >= m_SafeDiscoverLimit)
            {
                Stay();
            }
            else
            {
                DiscoverJail();
            }
        }
        else
        {
            Stay();
        }
    }

    /// <summary>
    /// 被国王发现操作结束
    /// </summary>
    public void OnKingDiscoverFunctionOver()
    {
        // Resume the attack after a look unless jailed; Stay already zeroed the attack value.
        if (m_IsJailed)
        {
            return;
        }
        m_Animator.Play("Walk");
        m_AttackOperation = true;
    }

    public void DiscoverJail()
    {
        //保存帽子旋转角度
        m_SyncMHandAngle = m_MHandTransform.eulerAngles.z;

        LevelManager.Instance.g_CurrentGameScene = GameScene.Jail;

        // m_IsJailed keeps Stay and both discovery handlers from changing this killer after
        // capture.
        m_IsJailed = true;

        m_AttackOperation = false;
        m_AttackSliderValue = 0;

        LevelManager.Play2DAudioClips(LevelAssetManager.Instance.g_AudioClips[3], 1);
        m_Animator.Play("DiscoverJail");
        CameraMove.Instance.enabled = false;
        LevelManager.Instance.m_AllowOperation = false;
        LevelManager.Instance.g_AllowControllerMove = false;
        LevelSceneManager.Instance.CreateArmyPrefab(gameObject, m_PlayerController);
        // A persistent capture counter; from the tenth capture on, the achievement flag is stored
        // as 1 on every capture.
        int x = PlayerPrefs.GetInt("killCount", 0);
        x++;
        PlayerPrefs.SetInt("killCount", x);
        if(x >= 10)
        {
            PlayerPrefs.SetInt("Achievement" + 1006, 1);
        }
        // The next NPC killer is requested right away, while this one stays frozen by the saved
        // hand angle.
        LevelManager.Instance.CreateRandomNPCKiller();
    }

    /// <summary>
    /// 停顿动画
    /// </summary>
    public void StayAnimation()
    {
        //播放音效
        LevelManager.Play2DAudioClips(LevelAssetManager.Instance.g_AudioClips[1], 1);
        if (m_StayGameObject)
        {
            m_StayGameObject.SetActive(true);
        }
        // Cancel first so repeated stays keep the object shown for a full three seconds from the
        // latest call.
        CancelInvoke(nameof(StayAnimationOver));
        Invoke(nameof(StayAnimationOver), 3);
    }

    private void StayAnimationOver()
    {
        if (m_StayGameObject)
        {
            m_StayGameObject.SetActive(false);
        }
    }
}
