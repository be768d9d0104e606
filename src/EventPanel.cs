/*
 * Presents a game event with a Yes choice, plus a No choice for daily events, then shows a
 * randomly chosen outcome. Setting an event stores it, shows the event view and builds each
 * choice's cost as a chain of closures. A click runs that chain, then either rolls between two
 * outcomes and applies one through SetResult, or closes the panel. Costs and outcomes add their
 * values into the shared MainGamePanel.playerData and refresh the main panel. Closing goes through
 * OnExit, which calls EventManager.CheckEvent once the panel has hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventPanel : BasePanel
{
    public Text EventText;

    public Text YesCost;
    public Text YesBtn;
    /// <summary>
    /// Built by SetYesCost. It stays null when the Yes cost changes nothing, and clicking then
    /// applies no cost.
    /// </summary>
    private Action YesCostAction;

    public Text NoCost;
    public Text NoBtn;
    private Action NoCostAction;

    public Text ResultText;

    public GameObject noBtn;
    public GameObject EventRoot;
    public GameObject ResultRoot;

    private BaseEvent currentEvent;

    private int count;
    public void CloseBtnClick()
    {
        this.OnExit();
    }

    public override void OnEnter()
    {
        OnStart();
    }

    public override void OnExit()
    {
        // CheckEvent runs only after the close animation has finished and the panel is inactive.
        OnEnd(new Action(() =>
        {
            EventManager.Instance.CheckEvent();
        }));
    }

    public void SetInfo()
    {
       
    }

    public void SetDailyEventInfo(BaseEvent baseEvent)
    {
        currentEvent = baseEvent;

        noBtn.SetActive(true);
        EventRoot.SetActive(true);
        ResultRoot.SetActive(false);

        EventText.text = currentEvent.eventString;
        // Reset first because SetYesCost and SetNoCost append with +=. Without the reset, the
        // previous event's costs would run again.
        YesCostAction = null;
        NoCostAction = null;
        SetYesCost();
        SetNoCost();
    }

    public void SetOtherEventInfo(BaseEvent baseEvent)
    {
        currentEvent = baseEvent;

        // Other events hide the No button and build only the Yes cost.
        noBtn.SetActive(false);
        EventRoot.SetActive(true);
        ResultRoot.SetActive(false);

        EventText.text  = currentEvent.eventString;

        YesCostAction = null;
        NoCostAction = null;
        SetYesCost();
    }

    public void YesBtnClick()
    {
        if (YesCostAction != null)
        {
            YesCostAction();
        }

        // Outcomes are rolled only when both exist. Otherwise the click applies the cost and
        // closes.
        if(currentEvent.Y1Action!=null&& currentEvent.Y2Action != null)
        {
            EventRoot.SetActive(false);
            ResultRoot.SetActive(true);
            // The integer Random.Range returns 0 to 99. A Probability of 30 picks Y1 on rolls
            // 0–29, or 30 percent of the time, and Y2 otherwise. A Probability of 0 always picks
            // Y2, and 100 or more always picks Y1.
            if (UnityEngine.Random.Range(0,100)< currentEvent.Y1Action.Probability)
            {
                SetResult(currentEvent.Y1Action);
            }
            else
            {
                SetResult(currentEvent.Y2Action);
            }
        }
        else
        {
            CloseBtnClick();
        }
    }

    public void NoBtnClick()
    {
        if (NoCostAction != null)
        {
            NoCostAction();
        }

        // Mirrors YesBtnClick for the No outcomes.
        if (currentEvent.N1Action != null && currentEvent.N2Action != null)
        {
            EventRoot.SetActive(false);
            ResultRoot.SetActive(true);
            if (UnityEngine.Random.Range(0, 100) < currentEvent.N1Action.Probability)
            {
                SetResult(currentEvent.N1Action);
            }
            else
            {
                SetResult(currentEvent.N2Action);
            }
        }
        else
        {
            CloseBtnClick();
        }
    }

    public void SetResult(BaseEvent.Action resultAction)
    {
        // Each non-zero field adds a line to the result text and is added to the player's value as
        // is, so negative numbers subtract. Reputation refreshes the main panel with
        // UpdateOther(1); level and office use UpdateOther(0).
        string resultString = resultAction.Result + "\n" ;

        if (resultAction.Money != 0)
        {
            resultString += "\n金钱 " + resultAction.Money;

            MainGamePanel.playerData.cashMoney += resultAction.Money;
            UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
        }

        if (resultAction.Reputation != 0)
        {
            resultString += "\n名声 " + resultAction.Reputation;
            MainGamePanel.playerData.reputation += resultAction.Reputation;
            UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(1);
        }
        if (resultAction.Level != 0)
        {
            resultString += "\n等级 " + resultAction.Level;
            MainGamePanel.playerData.level += resultAction.Level;
            UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0);
        }
        if (resultAction.Official != 0)
        {
            resultString += "\n官职 " + resultAction.Official;
            MainGamePanel.playerData.Official += resultAction.Official;
            UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0);
        }

        if (!string.IsNullOrEmpty(resultAction.SpecialEvent))
        {
            resultString +="\n"+ resultAction.SpecialEvent;
            // SpecialID is read as id:count. The id 1000 adds count to warehouse capacity, so
            // "1000:20" adds 20 slots. Any other id goes to playerData.Buy with a price of 0 and
            // that count.
            var specials = resultAction.SpecialID.Split(':');
            if (specials[0].Equals("1000"))
            {
                MainGamePanel.playerData.maxMarketCount+= int.Parse(specials[1]);
                UIManager.ins.GetPanel<MainGamePanel>().UpdateCangkuCount(true);
            }
            else
            {
                MainGamePanel.playerData.Buy(int.Parse(specials[0]),0,int.Parse(specials[1]));
            }
        }


        ResultText.text = resultString;
    }

    public void SetYesCost()
    {
        // Values are added as is, so a Money of -500 lowers cash by 500. The closures read
        // currentEvent when they run, which is at the start of the click, before any new event can
        // replace it.
        YesBtn.text = currentEvent.YesCost.Desc;
        string costString = string.Empty;
        if (currentEvent.YesCost.Money != 0)
        {
            costString += "\n金钱 " + currentEvent.YesCost.Money;
            YesCostAction += new Action(() => {
                
                MainGamePanel.playerData.cashMoney += currentEvent.YesCost.Money;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
            });
        }

        if (currentEvent.YesCost.Reputation != 0)
        {
            costString += "\n名声 " + currentEvent.YesCost.Reputation;
            YesCostAction += new Action(() => {
                   MainGamePanel.playerData.reputation += currentEvent.YesCost.Reputation;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(1);
            });
        }
        if (currentEvent.YesCost.Level != 0)
        {
            costString += "\n等级 " + currentEvent.YesCost.Level;
            YesCostAction += new Action(() => {
                MainGamePanel.playerData.level += currentEvent.YesCost.Level;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0);
            });
        }
        if (currentEvent.YesCost.Official != 0)
        {
            costString += "\n官职 " + currentEvent.YesCost.Official;
            YesCostAction += new Action(() => {
                MainGamePanel.playerData.Official += currentEvent.YesCost.Official;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0);
            });
        }


        YesCost.text = costString;
    }

    public void SetNoCost()
    {
        // Same as SetYesCost, for the No choice.
        NoBtn.text = currentEvent.NoCost.Desc;
        string costString = string.Empty;
        if (currentEvent.NoCost.Money != 0)
        {
            costString += "\n金钱 " + currentEvent.NoCost.Money;
            NoCostAction += new Action(() => {
                MainGamePanel.playerData.cashMoney += currentEvent.NoCost.Money;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
            });
        }

        if (currentEvent.NoCost.Reputation != 0)
        {
            costString += "\n名声 " + currentEvent.NoCost.Reputation;
            NoCostAction += new Action(() => {
                MainGamePanel.playerData.reputation += currentEvent.NoCost.Reputation;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(1);
            });
        }
        if (currentEvent.NoCost.Level != 0)
        {
            costString += "\n等级 " + currentEvent.NoCost.Level;
            NoCostAction += new Action(() => {
                MainGamePanel.playerData.level += currentEvent.NoCost.Level;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0);
            });
        }
        if (currentEvent.NoCost.Official != 0)
        {
            costString += "\n官职 " + currentEvent.NoCost.Official;
            NoCostAction += new Action(() => {
                MainGamePanel.playerData.Official += currentEvent.NoCost.Official;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateOther(0);
            });
        }
        NoCost.text = costString;
    }
}
