/*
 * Controls the king the camera follows: it walks right while movement is allowed and ages its head
 * sprite over time. A left look halts play for a set time and lets the NPC killer choose between
 * staying and jail. The red and green drinks run Invoke chains that either resume play without
 * ageing or kill the king and bring in a new killer. Death turns the head index into one of four
 * age stages, pauses time and opens the record panel.
 */
using UnityEngine;

public class KingController : MonoBehaviour
{
    public static KingController Instance;

    public Animator m_Animator;

    [SerializeField]
    private SpriteRenderer m_ControllerHeadSpriteRenderer;

    [SerializeField]
    private Sprite[] m_ControllerHeadAgeSprites;

    /// <summary>
    /// Index of the head sprite being shown; it only grows, and Death reads it to pick the age
    /// stage.
    /// </summary>
    [SerializeField]
    private int m_ControllerAgeFrameIndex;

    [SerializeField]
    private float m_ControllerAgeFrameLimit = 1;

    private bool m_AllowKingAgeChange = true;

    [SerializeField]
    private DeathController m_DeathController;

    [SerializeField]
    private GameObject m_DrinkHand;
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        //相机关注目标改变
        CameraMove.Instance.m_CameraTarget = gameObject;
        LevelManager.Instance.g_CurrentOperationMode = OperationMode.Defense;
        LevelManager.Instance.m_AllowOperation = true;
    }

    private void Update()
    {
        //允许控制器移动
        if (LevelManager.Instance.g_AllowControllerMove)
        {
            transform.Translate(Vector2.right * LevelManager.Instance.g_ControllerMoveSpeed * Time.deltaTime);
        }
    }

    private void LateUpdate()
    {
        if (!m_AllowKingAgeChange)
        {
            return;
        }
        //变老头像
        if (Time.frameCount % m_ControllerAgeFrameLimit == 0)
        {
            // Every m_ControllerAgeFrameLimit frames the current sprite is shown and the index
            // moves on, stopping at the last sprite so the oldest face stays.
            m_ControllerHeadSpriteRenderer.sprite = m_ControllerHeadAgeSprites[m_ControllerAgeFrameIndex];
            if (m_ControllerAgeFrameIndex + 1 < m_ControllerHeadAgeSprites.Length)
            {
                m_ControllerAgeFrameIndex++;
            }
        }
    }


    /// <summary>
    /// 左看时发现了警觉人物
    /// </summary>
    public void LeftLookDiscover()
    {
        // With an NPC killer at or beyond the distance limit the look is ignored; with no killer
        // at all the king still stops and looks.
        if (NPCKillerController.Instance != null
            && Vector3.Distance(NPCKillerController.Instance.transform.position, transform.position)
                >= LevelManager.Instance.g_ControllerDistanceLimit)
        {
            return;
        }

        LevelManager.Instance.g_AllowControllerMove = false;
        m_Animator.Play("LeftLook");
        // Cancel first so a second look restarts the wait rather than ending early on the first
        // timer.
        CancelInvoke(nameof(LeftLookDiscoverOver));
        Invoke(nameof(LeftLookDiscoverOver), LevelManager.Instance.g_AllowKingLeftLookTime);
        if (NPCKillerController.Instance != null)
            NPCKillerController.Instance.OnKingDiscoverFunction();
    }

    /// <summary>
    /// 发现后的操作
    /// </summary>
    public void LeftLookDiscoverOver()
    {
        // While the jail scene is up, movement and the walk animation stay off.
        if (LevelManager.Instance.g_CurrentGameScene == GameScene.Jail)
        {
            return;
        }
        LevelManager.Instance.g_AllowControllerMove = true;
        LevelManager.Instance.m_PointerIsDown = false;
        m_Animator.Play("Walk");
        if (NPCKillerController.Instance != null)
            NPCKillerController.Instance.OnKingDiscoverFunctionOver();
    }

    public void DrinkRedWine()
    {
        m_Animator.Play("Drink");
        // The red chain is a 2.5 s drink, then a yellow flash, then one second later play resumes;
        // each step schedules the next.
        Invoke(nameof(DrinkRedWineOver), 2.5f);
    }

    private void DrinkRedWineOver()
    {
        ColourBackground.Instance.Show(Color.yellow, 0.1f, 1);
        Invoke(nameof(DrinkRedWineOver2), 1);
    }

    private void DrinkRedWineOver2()
    {
        LevelManager.Instance.m_HealthSlider.gameObject.SetActive(false);
        m_DrinkHand.SetActive(false);
        m_Animator.Play("Walk");
        CameraMove.Instance.enabled = true;
        LevelManager.Instance.m_AllowOperation = true;
        LevelManager.Instance.g_AllowControllerMove = true;
        // Stop ageing for good and show the youngest head again; the index itself keeps its value.
        m_AllowKingAgeChange = false;
        m_ControllerHeadSpriteRenderer.sprite = m_ControllerHeadAgeSprites[0];

        //delete绿衣杀手
        NPCKillerController.Instance.m_AllowControllerMove = false;
        // The current NPC killer stops, is destroyed five seconds later, and a new random one is
        // created at that same moment.
        Destroy(NPCKillerController.Instance.gameObject,5);

       Invoke(nameof(DrinkRedWineOver3), 5);
    }
    private void DrinkRedWineOver3()
    {
        LevelManager.Instance.CreateRandomNPCKiller();
    }
    public void DrinkGreenWine()
    {
        m_Animator.Play("Drink");
        Invoke(nameof(DrinkGreenWineOver), 2.5f);
    }

    private void DrinkGreenWineOver()
    {
        ColourBackground.Instance.Show(Color.red, 0.1f, 1);
        Invoke(nameof(DrinkGreenWineOver2), 1);
    }

    private void DrinkGreenWineOver2()
    {
        // Death pauses time and destroys this king, but Destroy takes effect at the end of the
        // frame, so the lines below still run: a green steward king prefab takes this place and a
        // killer appears 3 units to the left.
        Death(PlayerController.GreenDrinkSteward);
        //生成派出国王，充当gameover的展示
        Instantiate(LevelManager.Instance.g_NPCKingController_GreenSteward, transform.position, transform.rotation, GameManager.Instance.AssassinateRoot.transform);
        LevelManager.Instance.g_CurrentOperationMode = OperationMode.Attack;

        //创建红衣杀手
        Vector3 killerControllerDefaultPosition = transform.position;
        killerControllerDefaultPosition.x -= 3;
        Instantiate(LevelManager.Instance.g_KillerController, killerControllerDefaultPosition, Quaternion.identity,GameManager.Instance.AssassinateRoot.transform);
        CameraMove.Instance.enabled = true;
        LevelManager.Instance.m_AllowOperation = true;
        LevelManager.Instance.g_AllowControllerMove = true;
        //delete绿衣杀手
        Destroy(NPCKillerController.Instance.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// 监狱隐藏时执行的功能
    /// </summary>
    public void OnJailSceneHide()
    {
        // After the jail closes, run the end-of-look steps and request a new NPC killer.
        LeftLookDiscoverOver();
        LevelManager.Instance.CreateRandomNPCKiller();
    }

    public void Death(PlayerController _Killer, bool _Clothes = false)
    {
        int year = 0;
        // Integer division sets the stages: for 12 sprites, index 0 to 2 gives 0, 3 gives 1, 4 to
        // 5 gives 2 and 6 to 11 gives 3.
        if(m_ControllerAgeFrameIndex>=0&& m_ControllerAgeFrameIndex < m_ControllerHeadAgeSprites.Length/4)
        {
            year = 0;
        }
       else if (m_ControllerAgeFrameIndex >= m_ControllerHeadAgeSprites.Length/4 && m_ControllerAgeFrameIndex < m_ControllerHeadAgeSprites.Length/3)
        {
            year = 1;
        }
        else if (m_ControllerAgeFrameIndex >= m_ControllerHeadAgeSprites.Length/3 && m_ControllerAgeFrameIndex < m_ControllerHeadAgeSprites.Length/2)
        {
            year = 2;
        }
        else if (m_ControllerAgeFrameIndex >= m_ControllerHeadAgeSprites.Length /2 && m_ControllerAgeFrameIndex < m_ControllerHeadAgeSprites.Length)
        {
            year = 3;
        }

        Debug.LogWarning(year);
        // The stage picks which age marker DeathController shows beside the killer's weapon.
        m_DeathController.Death(_Killer,_Clothes,year);
        Destroy(gameObject);
        Time.timeScale = 0;
        UIManager.ins.GetPanel<RecordTipPanel>().OnEnter();
    }
    public void AFUNC_OldDeath()
    {
        // Animation event; the pause and the record panel follow two seconds later.
        Invoke(nameof(OldDeath), 2);
    }
    public void OldDeath()
    {
        Time.timeScale = 0;
        UIManager.ins.GetPanel<RecordTipPanel>().OnEnter();
    }
}
