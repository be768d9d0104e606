/*
 * Revive prompt. It logs analytics events, offers a rewarded ad to revive, and otherwise ends or
 * closes. Every exit path sets Time.timeScale back to 1, and cancelling also calls GameOver.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class RespawnUIPanel : BasePanel
{
    
    public override void OnEnter()
    {
        AdManager.Event("show_revive", string.Empty, string.Empty);
        OnStart();
    }
    public override void OnExit()
    {
        OnEnd();
    }   

    //复活按钮
    public void OnRespawnBtnClick()
    {
        // The revive steps run only inside the callback given to ShowRewardAD.
        AdManager.Instance.ShowRewardAD(delegate { 
            //复活
            Time.timeScale = 1;
            OnExit();
            AdManager.Event("ad_revive", string.Empty, string.Empty);
        });
       
    }

    //取消
    public void OnCancleBtnClick()
    {
        Time.timeScale = 1;
        GameManager.Instance.GameOver();
        OnExit();
        
    }

    //关闭
    public void OnCloseBtnClick()
    {
        AdManager.Event("close_revive", string.Empty, string.Empty);
        Time.timeScale = 1;
        OnExit();
    }
}
