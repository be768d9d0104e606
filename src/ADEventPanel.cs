/*
 * Shows an event offer that pays a reward after a rewarded ad. SetInfo fills the description and
 * award text from an adEventData and builds adAction, a chain of reward steps. OKbtn hands that
 * chain to AdManager. NoBtn closes the panel and logs close events. SetInfo must run before either
 * button, because both read the data or delegate that it sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ADEventPanel : BasePanel
{
    public Text desc;
    public Text award;
    /// <summary>
    /// Multicast delegate rebuilt by SetInfo. Its steps run in the order they were added, so the
    /// closing step added last runs after every reward.
    /// </summary>
    public Action adAction;
    private adEventData adEventData;

    public void CloseBtnClick()
    {
        OnExit();
    }

    public override void OnEnter()
    {
        AdManager.Event("show_event");
        OnStart();
    }

    public override void OnExit()
    {
        OnEnd();
    }

    public void SetInfo(adEventData adEventData)
    {
        this.adEventData = adEventData;

        desc.text = adEventData.desc;
        string temptext = string.Empty;
        // Cleared first so a reused panel does not keep reward steps from an earlier SetInfo call.
        adAction = null;
        if (adEventData.money != 0)
        {
            temptext = temptext + "\n金钱 " + adEventData.money;
            adAction += () => { MainGamePanel.playerData.cashMoney += adEventData.money; UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true); AdManager.Event("ad_moneyAdd"); };
        }
        if (adEventData.reputation != 0)
        {
            temptext = temptext + "\n名声 " + adEventData.reputation;
            adAction += () => { MainGamePanel.playerData.reputation += adEventData.reputation; UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(1); };
        }
        if (adEventData.level != 0)
        {
            temptext = temptext + "\n等级 " + adEventData.level;
            adAction += () => { MainGamePanel.playerData.level += adEventData.level; UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0); };
        }
        if (adEventData.official != 0)
        {
            temptext = temptext + "\n官职 " + adEventData.official;
            adAction += () => { MainGamePanel.playerData.Official += adEventData.official; UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0); };
        }
        if (!string.IsNullOrEmpty(adEventData.special))
        {
            temptext = temptext + "\n" + adEventData.special;
            // The first part of specialID picks the branch below. The second part is parsed as an
            // int for the 1000 branch and for the default branch.
            string[] tempStrings = adEventData.specialID.Split(':');
            if (tempStrings[0].Equals("999"))
            {
                // For 999, the award text is replaced by this one money line, so earlier stat
                // lines are dropped. The amount is GetAddMoney rounded with "F0".
                temptext = "金钱 + " + decimal.Parse(GetAddMoney().ToString("F0"));
            }
            adAction += () =>
            {
                if (tempStrings[0].Equals("1000"))
                {
                    MainGamePanel.playerData.maxMarketCount += int.Parse(tempStrings[1]);
                    UIManager.ins.GetPanel<MainGamePanel>().UpdateCangkuCount(true);
                }
                else if (tempStrings[0].Equals("999"))
                {
                    MainGamePanel.playerData.cashMoney += decimal.Parse(GetAddMoney().ToString("F0"));
                    UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
                }
                else
                {
                    // Any other first part: both parts are parsed as ints and passed to Buy, with
                    // 0 as the middle argument.
                    MainGamePanel.playerData.Buy(int.Parse(tempStrings[0]), 0, int.Parse(tempStrings[1]));
                }
                CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, Vector3.zero);
            };
        }

        // Added last so the panel closes and "ad_event" is logged only after the reward steps.
        adAction += () => { CloseBtnClick(); AdManager.Event("ad_event"); };
        award.text = temptext;
    }

    public decimal GetAddMoney()
    {
        if(MainGamePanel.playerData.totleMoney > 0)
        {
            // Adds a tenth of totleMoney to the base. For example, totleMoney 500000 gives 100000
            // + 50000 = 150000.
            return (100000 + MainGamePanel.playerData.totleMoney / 10);
        }
        return 100000;
    }

    public void OKbtn()
    {
        // When adAction runs is up to AdManager's rewarded-ad handling.
        AdManager.Instance.ShowRewardAD(adAction);
    }

    public void NoBtn()
    {
        CloseBtnClick();
        // Close events are logged only for events that carry money or reputation.
        if(adEventData.money != 0)
            AdManager.Event("close_moneyAdd");
        if (adEventData.reputation != 0)
            AdManager.Event("close_reputation");
    }
}
