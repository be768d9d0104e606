/*
 * Shows the yearly market report, either as one message or as a list of messages, each followed by
 * a blank line. Closing it checks for events, shows the guide while "KingGuide" is unset, and
 * shows an incentive ad on every tenth close.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketTipPanel : BasePanel
{
    public Text text;

    /// <summary>
    /// Counts closes. UIManager keeps one cached instance, so the count lasts the session.
    /// </summary>
    private int count = 0;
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
    }

    public override void OnExit()
    {
        OnEnd(new System.Action(() =>
        {
            // 检测是否有事件发生
            EventManager.Instance.CheckEvent();

            // GetInt returns 0 when the key is unset, so the guide appears until something stores
            // another value.
            if (PlayerPrefs.GetInt("KingGuide", 0) == 0)
            {
                UIManager.ins.GetPanel<NewGuideTipsPanel>().OnEnter();
            }

            count++;

            // Fires on the 10th, 20th, 30th close, and so on.
            if (count % 10 == 0)
            {
                AdManager.Instance.ShowIncent();
            }
        }));
    }

    public void SetInfo(List<string> texts)
    {
        string str = string.Empty;

        for (int i = 0; i < texts.Count; i++)
        {
            str = str + texts[i] + "\n\n";
        }

        text.text = str;
    }

    public void SetInfo(string _text)
    {
        text.text = _text;
    }
}
