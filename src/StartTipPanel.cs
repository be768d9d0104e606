/*
 * Intro story that types out over five seconds, even while timeScale is 0, before its close button
 * appears. Closing stores GuideState 2, restores time scale and starts the game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartTipPanel : BasePanel
{
    public GameObject closeBtn;
    public Text descTip;

    public string targetText = "2年后，国王老来得子，大赦天下。你也有幸从一名死囚变成了平民。然而你回家后发现桌子上放着10万块和一封信，于是。。。。。。";

    private void Awake()
    {
        
    }

    private void OnEnable()
    {
        
    }

    public void CloseBtnClick()
    {
        OnExit();
    }

    public override void OnEnter()
    {
        OnStart();
        closeBtn.gameObject.SetActive(false);
        descTip.text = string.Empty;
       
        descTip.DOText(targetText, 5f).SetUpdate(true).OnComplete(() => closeBtn.gameObject.SetActive(true));
    }

    public override void OnExit()
    {
        OnEnd(new System.Action(() => {
            PlayerPrefs.SetInt("GuideState", 2);
            Time.timeScale = 1f;
            GameManager.Instance.StartPraGame();
        }));
    }
}
