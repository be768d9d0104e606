/*
 * Handles the start-menu buttons. Play shows the attack slider, plus the guide hint on a first
 * run, then destroys the menu. After that, PlayUIGroup.Instance compares equal to null, which
 * NextScenePoint checks. When GuideState is 2, Play calls StartPraGame instead. The other buttons
 * open the task and settings panels.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class PlayUIGroup : MonoBehaviour
{
    public static PlayUIGroup Instance;

    void Awake()
    {
        Instance = this;
    }

    public void OnPlayButtonDown()
    {
        if (PlayerPrefs.GetInt("GuideState", 0) != 2)
        {
            LevelManager.Instance.m_AttackSlider.gameObject.SetActive(true);
            if (LevelManager.Instance.guide)
            {
                LevelManager.Instance.guideGo.SetActive(true);
                LevelManager.Instance.guideTxt.text = "长按屏幕举起武器";
            }
            Destroy(gameObject);
        }
        else
        {
            GameManager.Instance.StartPraGame();
        }

    }


    public void OnTaskBtnClick()
    {
        UIManager.ins.GetPanel<TaskPanel>().OnEnter();
    }
    public void OnSettingBtnClick()
    {
        UIManager.ins.GetPanel<SettingPanel>().OnEnter();
    }
}
