/*
 * Walks this group right toward g_Target and, once within 1.5 units, runs a single capture
 * sequence. The sequence destroys the target, shows the jail object for its PlayerController
 * value, backs off 1.5 units, opens the jail scene and then destroys the group; a BlackKiller
 * target also gets a fresh killer prefab spawned in its place.
 */
using UnityEngine;
using System.Collections;

public class ArmyGroupController : MonoBehaviour
{
    public static ArmyGroupController Instance;
    public PlayerController g_TargetController;
    public GameObject g_Target;

    /// <summary>
    /// Set once the target is reached, so Update stops moving and the capture coroutine starts only
    /// one time.
    /// </summary>
    private bool m_IsJailed;

    [SerializeField]
    private GameObject[] m_JailControllerPrefabs;

    [SerializeField]
    private GameObject[] m_ArmyControllers;

    [SerializeField]
    private Animator m_Animator;

    private void Awake()
    {
        Instance = this;
        LevelManager.Play2DAudioClips(LevelAssetManager.Instance.g_AudioClips[5],1);
    }

    private void Update()
    {
        if(m_IsJailed)
        {
            return;
        }
        // A destroyed target compares as false in Unity, so the group just idles once it is gone.
        if(!g_Target)
        {
            return;
        }
        if (Vector3.Distance(transform.position, g_Target.transform.position) > 1.5f)
        {
            transform.Translate(Vector2.right * LevelManager.Instance.g_ControllerMoveSpeedFast * Time.deltaTime);
        }
        else
        {
            m_IsJailed = true;
            if (g_TargetController == PlayerController.BlackKiller)
            {
                StartCoroutine(OnArmyGetJailed(true));
            }
            else
            {
                StartCoroutine(OnArmyGetJailed());
            }
        }
    }

    /// <summary>
    /// 玩家被抓进监狱
    /// </summary>
    /// <param name="_KillerMode"></param>
    /// <returns></returns>
    private IEnumerator OnArmyGetJailed(bool _KillerMode = false)
    {
        m_Animator.Play("Move2");
        for(int i = 0;i < m_ArmyControllers.Length;i++)
        {
            // Turn every member round 180 degrees about Y so the group faces the way it is about
            // to retreat.
            m_ArmyControllers[i].transform.eulerAngles = new Vector3(0,180,0);
        }
        if(_KillerMode)
        {
            //杀手模式
            Vector3 killerControllerDefaultPosition = g_Target.transform.position;
            // The position is read before Destroy(g_Target) below; the new killer appears 3 units
            // left of where the target stood.
            killerControllerDefaultPosition.x -= 3;
            Instantiate(LevelManager.Instance.g_KillerController, killerControllerDefaultPosition, Quaternion.identity,GameManager.Instance.AssassinateRoot.transform);
        }

        Destroy(g_Target);
        // Indexed by the target's enum value; an empty slot is skipped, but the array must be long
        // enough for that index.
        if(m_JailControllerPrefabs[(int)g_TargetController])
        {
            m_JailControllerPrefabs[(int)g_TargetController].SetActive(true);
        }

        Vector3 startPosition = transform.position;
        // Step left each frame until 1.5 units from where the retreat began, then show the jail
        // for the captured controller type.
        while (Vector3.Distance(transform.position, startPosition) < 1.5f)
        {
            transform.Translate(Vector2.left * LevelManager.Instance.g_ControllerMoveSpeed * Time.deltaTime);
            yield return null;
        }

        //进监狱
        LevelSceneManager.Instance.g_JailScene.Show(g_TargetController);

        Destroy(gameObject);
    }
}
