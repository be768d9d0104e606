/*
 * GameTip writes text into the single cached TipPanel and opens it, so each call replaces the
 * previous text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameTip
{
    public static void ShowTip(string text1)
    {
        UIManager.ins.GetPanel<TipPanel>().descTip.text = text1;
        UIManager.ins.GetPanel<TipPanel>().OnEnter();
    }
}


public class TipPanel : BasePanel
{
    public Text descTip;
    
    public void CloseBtnClick()
    {
        OnExit();
    }

    public override void OnEnter()
    {
        OnStart();
    }

    public override void OnExit()
    {
        OnEnd();
    }
}
