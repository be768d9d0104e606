/*
 * Runs the killer that trails NPCKingController, choosing its head sprite each frame from the
 * shared attack slider and walking faster while at or beyond the distance limit. Discovery by the
 * king either freezes the hand and requests the army prefab, or plays a stay pose. Shot and the
 * animation events below kill the NPC king, leave a king prefab, request the next NPC killer and
 * remove this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class KillerController : MonoBehaviour
{
   

    public static KillerController Instance;

    [SerializeField]
    private PlayerController m_PlayerController;

    [HideInInspector]
    public float m_DefaultMHandAngle;

    public Transform m_MHandTransform;

    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private SpriteRenderer m_HeadSpriteRenderer;
    [SerializeField]
    private Sprite[] m_HeadLevelSprites;
    /// <summary>
    /// Zero means free; any other value pins the hand's Z rotation each frame and makes Update
    /// return before the slider and movement code.
    /// </summary>
    private float m_SyncMHandAngle;

    public bool m_IsSafeStayOperation;

    [SerializeField]
    private GameObject m_StayGameObject;
    public SpriteRenderer handSprite;
    public List<Sprite> hands;
    public List<Sprite> heads;
    public SpriteRenderer JailHead;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        m_DefaultMHandAngle = m_MHandTransform.eulerAngles.z;
        // The saved EndingType, 0 when absent, picks the starting hand, so it must be a valid
        // index into hands.
        ChangeHand(PlayerPrefs.GetInt("EndingType", 0));
    }

    public void ChangeHand(int index)
    {
        handSprite.sprite = hands[index];
    }
    public void ChangeHead(int index)
    {
        JailHead.sprite = heads[index];
    }
    private void Update()
    {
        if (LevelManager.Instance == null)
        {
            return;
        }
        // A near-zero time scale counts as paused, as after KingController.Death sets it to 0, and
        // skips all input and motion.
        if(Time.timeScale < 0.1f)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Random.Range with ints excludes the upper bound, so this picks 0 to 4 and hands
            // needs at least five entries.
            ChangeHand(Random.Range(0,5));
        }
        if (m_SyncMHandAngle != 0)
        {
            Vector3 syncAngle = m_MHandTransform.eulerAngles;
            syncAngle.z = m_SyncMHandAngle;
            m_MHandTransform.eulerAngles = syncAngle;
            return;
        }



        //改变攻击弹框
        float sliderValue = LevelManager.Instance.m_AttackSlider.value;
        // Below 35 uses sprite 0, 35 up to 70 sprite 1, 70 to 100 sprite 2; a value outside 0 to
        // 100 leaves the head unchanged.
        if(sliderValue >= 0 && sliderValue < 35)
        {
            m_HeadSpriteRenderer.sprite = m_HeadLevelSprites[0];
        }
        else if(sliderValue >= 35 && sliderValue < 70)
        {
            m_HeadSpriteRenderer.sprite = m_HeadLevelSprites[1];
        }
        else if(sliderValue >= 70 && sliderValue <= 100)
        {
            m_HeadSpriteRenderer.sprite = m_HeadLevelSprites[2];
        }

        //如果控制器可以移动
        if (LevelManager.Instance.g_AllowControllerMove)
        {
            // Far from the NPC king it catches up at the fast speed; inside the limit it moves at
            // the normal walking speed.
            if (Vector3.Distance(transform.position, NPCKingController.Instance.transform.position)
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
    /// 被(不安全的)国王发现
    /// </summary>
    public void OnNonSafeKingDiscoverFunction()
    {
        //记录旋转角度
        m_SyncMHandAngle = m_MHandTransform.eulerAngles.z;
        
        //监狱场景被发现
        LevelManager.Instance.g_CurrentGameScene = GameScene.Jail;

        // The angle saved just above freezes the hand through Update; the scene then switches to
        // Jail, and camera follow and operation stop before the army prefab is requested.
        LevelManager.Play2DAudioClips(LevelAssetManager.Instance.g_AudioClips[3], 1);
        m_Animator.Play("DiscoverJail");
        CameraMove.Instance.enabled = false;
        LevelManager.Instance.m_AllowOperation = false;
        //监狱蓝图
        LevelSceneManager.Instance.CreateArmyPrefab(gameObject, m_PlayerController);

        LevelManager.Instance.m_AttackSlider.value = 0;
    }

    /// <summary>
    /// 被(安全的)国王发现
    /// </summary>
    public void OnSafeKingDiscoverFunction()
    {
        m_IsSafeStayOperation = true;
        m_Animator.Play("Stay");
    }

    /// <summary>
    /// 被(安全的)国王发现后操作结束
    /// </summary>
    public void OnSafeKingDiscoverFunctionOver()
    {
        m_IsSafeStayOperation = false;
        m_Animator.Play("Walk");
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
        // Cancelling first means a repeated call restarts the full three-second timer instead of
        // an earlier one hiding the object early.
        CancelInvoke("StayAnimationOver");
        Invoke("StayAnimationOver", 3);
    }

    private void StayAnimationOver()
    {
        if (m_StayGameObject)
        {
            m_StayGameObject.SetActive(false);
        }
    }

    public void Shot()
    {
        //对面的人已经死亡
        NPCKingController.Instance.g_IsFinishKilled = true;
        m_MHandTransform.eulerAngles = new Vector3(0, 0, Instance.m_DefaultMHandAngle);
        m_Animator.Play("Kill");
    }

    #region 动画事件

    public void AFUNC_KillColourBackground()
    {
        ColourBackground.Instance.Show(Color.red, 0.1f, 1);
        Invoke("AFUNC_KilledChangeSkin", 1);
    }

    /// <summary>
    /// 被杀时候的动画
    /// </summary>
    private void AFUNC_KilledChangeSkin()
    {
        // Kills the NPC king with this killer's type, puts a king prefab where this killer stands,
        // requests the next NPC killer and destroys this one.
        NPCKingController.Instance.Death(m_PlayerController);
        //创建年轻国王预制体
        Instantiate(LevelManager.Instance.g_KingController, transform.position, transform.rotation, GameManager.Instance.AssassinateRoot.transform);
        //杀掉一个出来另一个
        LevelManager.Instance.CreateRandomNPCKiller();
        Destroy(gameObject);
    }

    #endregion
}
