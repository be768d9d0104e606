/*
 * Shows the text for one of four ending kinds and saves the kind to PlayerPrefs. SetInfo opens the
 * panel itself. CloseBtnClick starts the assassination only after the close animation, while
 * OnExit closes without starting it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndingTipPanel : BasePanel
{
    public enum EndingType
    {
        reputation,
        level,
        office,
        coin
    }

    public EndingType endingType;

    public Text descTip;

    void Awake()
    {
    }

    private void OnEnable()
    {
    }

    public void CloseBtnClick()
    {
        OnEnd(new Action(() =>
        {
            GameManager.Instance.StartAssassinate(false);
        }));
    }


    public override void OnEnter()
    {
        OnStart();
    }

    public override void OnExit()
    {
        OnEnd();
    }

    public void SetInfo(EndingType _endingType)
    {
        endingType = _endingType;
        switch (endingType)
        {
            case EndingType.reputation:
                descTip.text = "你的名声无人不知，国王特批你进堡密会";
                break;
            case EndingType.level:
                descTip.text = "神出鬼没的你悄悄的摸进了国王的城堡";
                break;
            case EndingType.office:
                descTip.text = "晨会开完后，你单独留了下来";
                break;
            case EndingType.coin:
                descTip.text = "腰缠万贯的你决定进贡宝物给国王";
                break;
        }

        // Saved as the enum's integer, 0 for reputation through 3 for coin, so reordering the enum
        // changes what stored values mean.
        PlayerPrefs.SetInt("EndingType", (int)endingType);
        OnEnter();
    }
}
