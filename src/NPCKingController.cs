/*
 * Drives the AI king. It walks right whenever movement is allowed and plays random idle animations
 * while the killer is near. It makes itself the camera target on Start. AFUNC_LeftLook and
 * AFUNC_LeftLookOver set LevelManager's discovery flag and freeze or release movement. Death
 * stores achievements and ends the guide.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class NPCKingController : MonoBehaviour
{
    public static NPCKingController Instance;
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private DeathController m_DeathController;
    public bool g_IsFinishKilled;
    void Start()
    {
        Instance = this;
        // The first animation roll comes 2 to 6 seconds after start.
        Invoke("RandomKingAnims", Random.Range(2f, 6f));
        CameraMove.Instance.m_CameraTarget = gameObject;
    }
    /// <summary>
    /// Reschedules itself every 2 to 8 seconds before any checks, so the loop keeps running even
    /// when this roll is skipped.
    /// </summary>
    void RandomKingAnims()
    {
        CancelInvoke("RandomKingAnims");
        Invoke("RandomKingAnims", Random.Range(2f, 8f));

        // Rolls only while the killer is within the distance limit and the attack slider is below
        // 85, so the king never turns during the last stretch of a swing.
        if (Vector3.Distance(KillerController.Instance.transform.position, transform.position) >= LevelManager.Instance.g_ControllerDistanceLimit ||
            LevelManager.Instance.m_AttackSlider.value >= 85)
        {
            return;
        }

        {
            m_Animator.Play("Walk");
            // Out of 14 outcomes: 3 walk, 2 look up, 2 cough, 3 fast left look and 4 left look, so
            // half of all rolls are a look-left. During the guide the range is 0 to 6, which rules
            // out both look-left animations.
            int eventValue = Random.Range(0, 14);
            if(LevelManager.Instance.guide)
            {
                  eventValue = Random.Range(0, 7);
            }
            switch (eventValue)
            {
                case 0:
                case 1:
                case 2:
                    m_Animator.Play("Walk");
                    break;
                case 3:
                case 4:
                    m_Animator.Play("UpLook");
                    break;
                case 5:
                case 6:
                    m_Animator.Play("Cough");
                    break;
                case 7:
                case 8:
                case 9:
                    m_Animator.Play("FastLeftLook");
                    break;
                case 10:
                case 11:
                case 12:
                case 13:
                    m_Animator.Play("LeftLook");
                    break;
            }
        }
    }

    public void OnInGuide()
    {
        // Plays the fast look at ten times speed, then the timer returns the animator to normal
        // after 0.1 seconds.
        m_Animator.speed = 10;
        m_Animator.Play("FastLeftLook");
        TimerManager.AddDelayTimer("RecoverAnimationSpeed", 0.1f, (args) => {
            m_Animator.speed = 1;
        });
    }

    void Update()
    {
        if(LevelManager.Instance.g_AllowControllerMove)
        {
            // Moves right at g_ControllerMoveSpeed units per second of scaled time.
            transform.Translate(Vector2.right * LevelManager.Instance.g_ControllerMoveSpeed * Time.deltaTime);
        }
    }

    public void Cough()
    {
        LevelManager.Play2DAudioClips(LevelAssetManager.Instance.g_AudioClips[0]);
    }

    public void Death(PlayerController _Killer)
    {
        m_DeathController.Death(_Killer);
        if(MainGamePanel.playerData!=null)
        {
            if(MainGamePanel.playerData.reputation>=1500)
            {
                // "Achievement" + 1001 forms the key "Achievement1001", and the three checks below
                // follow the same pattern.
                PlayerPrefs.SetInt("Achievement" + 1001, 1);
            }
            if(MainGamePanel.playerData.level>=4)
            {
                PlayerPrefs.SetInt("Achievement" + 1002, 1);
            }
            if(MainGamePanel.playerData.Official>=3)
            {
                PlayerPrefs.SetInt("Achievement" + 1003, 1);
            }
            if(MainGamePanel.playerData.totleMoney>=100000000)
            {
                PlayerPrefs.SetInt("Achievement" + 1004, 1);
            }
        }
        
        // Marks the guide as done for this session and for later loads.
        PlayerPrefs.SetInt("GuideState", 1);
        LevelManager.Instance.guide = false;
        LevelManager.Instance.guideGo.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Does nothing while the jail scene is showing. Movement resumes only if CameraMove is
    /// enabled, which JailScene turns off during its camera glide. Clearing the flag makes
    /// LevelManager end the killer's safe response.
    /// </summary>
    void AFUNC_LeftLookOver()
    {
        if (LevelManager.Instance.g_CurrentGameScene == GameScene.Jail)
        {
            return;
        }
        m_Animator.Play("Walk");
        if (CameraMove.Instance.enabled)
        {
            LevelManager.Instance.g_AllowControllerMove = true;
        }
        LevelManager.Instance.g_CurrentIsDiscover = false;
    }

    /// <summary>
    /// Skipped once the king is finished. Setting the flag makes LevelManager choose the killer's
    /// reaction from the pointer state, and the look ends after 1.5 to 4 seconds.
    /// </summary>
    public void AFUNC_LeftLook()
    {
        if (g_IsFinishKilled)
        {
            return;
        }
        LevelManager.Instance.g_AllowControllerMove = false;
        LevelManager.Instance.g_CurrentIsDiscover = true;
        Invoke("AFUNC_LeftLookOver", Random.Range(1.5f, 4));
    }

    public void OnJailSceneHide()
    {
        AFUNC_LeftLookOver();
    }
}
