/*
 * Manages level scenery. It keeps a two-slot window of scrolling scene chunks, spawns army groups
 * behind a target, and starts story scenes. Background music starts on Start only if sound is
 * enabled.
 */
using UnityEngine;

public class LevelSceneManager : MonoBehaviour
{
    public static LevelSceneManager Instance;
    public AudioSource g_BackgroundMusic;
    [SerializeField]
    private GameObject[] m_ScenePrefabs;
    [SerializeField]
    private float m_ScenePrefabInterval = 42f;
    [SerializeField]
    private Transform m_ScenesObjectParent;
    [SerializeField]
    private GameObject[] m_CurrentScenePrefabs;
    public JailScene g_JailScene;
    [SerializeField]
    private GameObject[] m_StorySceneObjects;
    [SerializeField]
    private float m_PrefabCreateDistance = 3;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (SoundControl.Instance.SoundOpen)
        {
            g_BackgroundMusic.Play();
        }
    }

    /// <summary>
    /// Spawns the army m_PrefabCreateDistance units left of the target at y 0, then wires in the
    /// target and its controller.
    /// </summary>
    public void CreateArmyPrefab(GameObject _Target, PlayerController _TargetController)
    {
        GameObject createArmyPrefab = Instantiate(LevelManager.Instance.g_ArmyGroupController, GameManager.Instance.AssassinateRoot.transform);
        createArmyPrefab.transform.position = new Vector3(_Target.transform.position.x - m_PrefabCreateDistance, 0, 0);
        ArmyGroupController createArmyController = createArmyPrefab.GetComponent<ArmyGroupController>();
        createArmyController.g_Target = _Target;
        createArmyController.g_TargetController = _TargetController;
    }

    /// <summary>
    /// Places the new chunk one interval past the newest slot. For example, with slots at x 0 and
    /// 42 and an interval of 42, the new chunk goes to 84, the chunk at 0 is destroyed, and the
    /// slots become 42 and 84. If slot 1 is empty, the new chunk is placed relative to slot 0 and
    /// fills slot 1.
    /// </summary>
    public void CreateNextScene(ScenePrefabType _Type)
    {
        Vector3 temp;
        if (m_CurrentScenePrefabs[1]!=null)
        {
            temp = m_CurrentScenePrefabs[1].transform.localPosition;
        }
        else
        {
            temp = m_CurrentScenePrefabs[0].transform.localPosition;
        }
        // Indexes the prefab array by the enum value, so its order must follow ScenePrefabType.
        GameObject createPrefabObject = Instantiate(m_ScenePrefabs[(int)_Type], m_ScenesObjectParent);
        createPrefabObject.transform.localPosition = new Vector3(temp.x + m_ScenePrefabInterval, 0, 0);
        if (m_CurrentScenePrefabs[0] != null && m_CurrentScenePrefabs[1] != null)
        {
            Destroy(m_CurrentScenePrefabs[0].gameObject);
            m_CurrentScenePrefabs[0] = m_CurrentScenePrefabs[1];
            m_CurrentScenePrefabs[1] = createPrefabObject;
        }
        else
        {
            m_CurrentScenePrefabs[1] = createPrefabObject;
        }
    }

    /// <summary>
    /// Ends the level's play state first, then activates the story object indexed by the enum
    /// value.
    /// </summary>
    public void StartStoryScene(StorySceneType _Type)
    {
        LevelManager.Instance.OnGameOver();
        m_StorySceneObjects[(int)_Type].SetActive(true);
    }
}
