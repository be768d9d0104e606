/*
 * Shows a reward-video offer for one of five reward kinds and applies the reward through a
 * callback passed to the ad manager. SetInfo must run before OKbtn or NoBtn, because it stores the
 * reward kind they both read and fills the description. OKbtn builds one closure that changes the
 * shared MainGamePanel.playerData, refreshes the main panel and closes this panel. NoBtn logs a
 * decline, or calls GameOver for GoToKill70.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ADPanel : BasePanel
{
    public enum RewardType
    {
        UpReputation,
        GetCoin,
        UpMarket,
        GoToKill,
        GoToKill70
    }

    /// <summary>
    /// Set by SetInfo and read by OKbtn and NoBtn. Until SetInfo runs it holds the enum default,
    /// UpReputation.
    /// </summary>
    private RewardType currentRewardType;

    public Text desc;


    public void CloseBtnClick()
    {
        this.OnExit();
    }

    public override void OnEnter()
    {
        // Logs the generic show event on every open. SetInfo logs an extra kind-specific show
        // event only for UpReputation.
        AdManager.Event("show_event", string.Empty,string.Empty);

        OnStart();
    }

    public override void OnExit()
    {
        OnEnd();
    }

    public void SetInfo(RewardType rewardType)
    {
        currentRewardType = rewardType;

        switch (currentRewardType)
        {
            case RewardType.UpReputation:
                desc.text = "听闻你的名声太差了，侯爵想用一段视频帮助你。\n\n名声 + 15\n（名声5以上才能有奇遇）";
				AdManager.Event("show_reputation",string.Empty,string.Empty);
				break;
            case RewardType.GetCoin:
                // The amount is rounded to a whole number by formatting with F0 and parsing back.
                // OKbtn pays out with the same rounding, so the shown and granted sums match.
                desc.text = "少侠看你骨骼精奇，我这有一段视频，看了就给你钱\n" + decimal.Parse(GetAddMoney().ToString("F0")) + "\n100000 + （总资产 *0.1）";
                break;
            case RewardType.UpMarket:
                desc.text = "仓库老板出去玩了，管理员为了赚外快，现在看一段视频就可以 \n\n仓库 +20！";
                break;
            case RewardType.GoToKill:
                desc.text = "这里有一条通直接往宫殿的密道，看了视频就可以通行。但是无法触发隐藏结局哦！";
                break;
            case RewardType.GoToKill70:
                desc.text = "国王邀请全国70岁以上的老人去研究长寿之道，看完这段视频就可以参加！\n（“不了不了”会重新开始本局游戏)";
                break;
        }
    }

    /// <summary>
    /// The bonus is 100000 plus a tenth of total money when that total is positive, e.g. 500000
    /// gives 150000. Zero or negative totals give a flat 100000. The result may have a fraction,
    /// which callers round.
    /// </summary>
    public decimal GetAddMoney()
    {
        if (MainGamePanel.playerData.totleMoney > 0)
        {
            return 100000+ MainGamePanel.playerData.totleMoney/10;
        }
        return 100000;
    }

    public void OKbtn()
    {
        // Starts null and each case adds one closure. Nothing is granted in this method; the
        // changes happen only if ShowRewardAD invokes the callback.
        Action action = null;
        switch (currentRewardType)
        {
            case RewardType.UpReputation:
                action += () =>
                {
                    MainGamePanel.playerData.reputation += 15;
					UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(1);
                   CloseBtnClick();
					AdManager.Event("ad_reputation", string.Empty,string.Empty);
				};
                break;
            case RewardType.GetCoin:
                action += () =>
                {
                    MainGamePanel.playerData.cashMoney += decimal.Parse(GetAddMoney().ToString("F0"));
                    MainGamePanel.playerData.adCount += 1;
                    UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
					UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0);
					CloseBtnClick();
					AdManager.Event("ad_moneyAdd", string.Empty,string.Empty);
					CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.coin, 100, Vector3.zero);
                };
                break;
            case RewardType.UpMarket:
                action += () =>
                {
                    MainGamePanel.playerData.maxMarketCount += 20;
					UIManager.ins.GetPanel<MainGamePanel>().UpdateCangkuCount(true);
                    CloseBtnClick();
					AdManager.Event("ad_marketAdd", string.Empty,string.Empty);
				};
                break;
            case RewardType.GoToKill:
                action += () =>
                {
                    // Both kill cases run the same steps: set an achievement flag, call
                    // StartAssassinate(false), hide AssassinateRoot while ani plays, and close.
                    // AnimatroEnd then swaps the two back.
                    PlayerPrefs.SetInt("Achievement" + 1005, 1);
                    GameManager.Instance.StartAssassinate(false);
                    GameManager.Instance.AssassinateRoot.SetActive(false);
                    GameManager.Instance.ani.SetActive(true);
                    CloseBtnClick();
					AdManager.Event("ad_cheat", string.Empty,string.Empty);
					AnimatroEnd();
				};
                break;
            case RewardType.GoToKill70:
                action += () =>
                {
                    PlayerPrefs.SetInt("Achievement" + 1005, 1);
                    GameManager.Instance.StartAssassinate(false);
                    GameManager.Instance.AssassinateRoot.SetActive(false);
                    GameManager.Instance.ani.SetActive(true);
                    CloseBtnClick();
					AdManager.Event("ad_cheat", string.Empty,string.Empty);
					AnimatroEnd();
				};
                break;
        }
        AdManager.Instance.ShowRewardAD(action);
    }


    /// <summary>
    /// Uses a 1.417 s local-Y tween of this panel as a timer that ignores Time.timeScale. When it
    /// completes, ani is hidden and AssassinateRoot is shown again, undoing the swap made in OKbtn.
    /// </summary>
    private void AnimatroEnd()
    {
        transform.DOLocalMoveY(0, 1.417f).SetUpdate(true).OnComplete(() =>
        {
			GameManager.Instance.ani.SetActive(false);
			GameManager.Instance.AssassinateRoot.SetActive(true);
		});
    }

    public void NoBtn()
    {
        // Logs a decline event for each kind except UpMarket. For GoToKill70, declining also calls
        // GameOver.
        switch (currentRewardType)
        {
            case RewardType.UpReputation:
				AdManager.Event("close_reputation",string.Empty,string.Empty);
				break;
                
            case RewardType.GetCoin:
				AdManager.Event("close_moneyAdd", string.Empty,string.Empty);

				break;
            case RewardType.UpMarket:
				break;
            case RewardType.GoToKill:
				AdManager.Event("close_cheat", string.Empty,string.Empty);
				break;
            case RewardType.GoToKill70:
                GameManager.Instance.GameOver();
				break;
        }
        CloseBtnClick();
		AdManager.Event("close_event",string.Empty,string.Empty);
	}
}
