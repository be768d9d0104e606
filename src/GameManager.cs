/*
 * Switches between the main panel and an assassination scene built from a prefab, and reports
 * play-time ratios to analytics. StartAssassinate creates the scene and hides the main panel, and
 * StartPraGame destroys the scene and shows the main panel again. Update runs the time reporting
 * every frame.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject ani;
    public GameObject newScene;
    private static GameManager _instance;

    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<GameManager>();
            }

            return _instance;
        }
    }

    public GameObject AssassinateRoot;

    public void StartAssassinate(bool showTitle = false)
    {
        // Moves the new instance to the first sibling position, stores it in AssassinateRoot so
        // StartPraGame can destroy it, and sets PlayUIGroup visible only when showTitle is true.
        GameObject prefab = Instantiate(Instance.newScene);
        prefab.transform.SetAsFirstSibling();
        Instance.AssassinateRoot = prefab;
        prefab.GetComponentInChildren<PlayUIGroup>().gameObject.SetActive(showTitle);

        // LevelManager.Instance is filled from this prefab only when it is unset, so an existing
        // instance is kept.
        if (LevelManager.Instance == null)
        {
            LevelManager.Instance = prefab.GetComponentInChildren<LevelManager>();
        }

        LevelManager.Instance.m_AttackSlider.gameObject.SetActive(true);
        UIManager.ins.GetPanel<MainGamePanel>().OnExit();

    }

    public void StartPraGame()
    {
        Destroy(AssassinateRoot);
        UIManager.ins.GetPanel<MainGamePanel>().OnEnter();
    }

    private float TotalTimer = 0;
    private float calTimer = 0;
    public float GameTimer = 0;
    public float YiGameTimer = 0;
    private int thirtySecondTimes = 1;

    private void Update()
    {
        UpGamePercentTime();
    }

    /// <summary>
    /// Sends play-time ratios about every 30 seconds, up to 60 reports, the nth labelled 30n.
    /// </summary>
    private void UpGamePercentTime()
    {
        // TotalTimer is real time since startup, while calTimer adds scaled deltaTime and so does
        // not advance while Time.timeScale is 0. Resetting calTimer to 0 drops the overshoot, so
        // reports come slightly more than 30 seconds apart. On the third report the key is "90",
        // and GameTimer 45 over TotalTimer 90 is sent as "0.5".
        TotalTimer = Time.realtimeSinceStartup;
        calTimer += Time.deltaTime;
        if (calTimer > 30 && thirtySecondTimes <= 60)
        {
            calTimer = 0;
            AdManager.Event("time_cisha", (30 * thirtySecondTimes).ToString(), (GameTimer / TotalTimer).ToString("f1"));
            AdManager.Event("time_xiaomubiao", (30 * thirtySecondTimes).ToString(),
                (YiGameTimer / TotalTimer).ToString("f1"));
            thirtySecondTimes++;
        }
    }


    public void GameOver()
    {
        UIManager.ins.GetPanel<RecordTipPanel>().OnEnter();
    }
}
