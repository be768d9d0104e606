/*
 * Lets the player buy warehouse capacity with cash, or get 20 free slots through a reward ad.
 * SetInfo runs from OnEnter before the open animation. It caps the amount at the rest of the
 * current hundred and at what cash allows, then ties the slider to a share of that cap. Buy
 * applies the chosen amount to playerData and refreshes the main panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyMarketPanel : BasePanel
{
    public Text costText;
    public Slider slider;
    public Text currentText;
    private int currentChooese;
    private decimal price;
    
    public void CloseBtnClick()
    {
        this.OnExit();
    }

    public override void OnEnter()
    {
        SetInfo();
        OnStart();
    }

    public override void OnExit()
    {
        OnEnd();
    }

    public void SetInfo()
    {
        // Purchases stay inside the current block of 100, so one tier price covers the whole
        // batch. E.g. capacity 250 allows 50 more at 20000 each.
        int maxCanCreateCount = 100 - MainGamePanel.playerData.maxMarketCount % 100;
        price = GetCurrentPrice(MainGamePanel.playerData.maxMarketCount);
        slider.onValueChanged.RemoveAllListeners();
        // If cash of 300000 cannot pay 50 × 20000, the cap drops to 300000 / 20000 = 15,
        // truncated.
        if (maxCanCreateCount* price> MainGamePanel.playerData.cashMoney)
        {
            maxCanCreateCount =(int) (MainGamePanel.playerData.cashMoney / price);
        }
        // Set after the old listeners are removed and before the new one is added, so this change
        // leaves currentChooese at the full cap.
        slider.value = 1;

        currentChooese = maxCanCreateCount;
        currentText.text = currentChooese.ToString();
        costText.text = "需要消耗现金" + currentChooese * price;

        slider.onValueChanged.AddListener((float value) =>
        {
            // A slider value v gives the truncated share of the cap, e.g. 0.5 of 15 gives 7.
            currentChooese = (int)(maxCanCreateCount * value);
            currentText.text = currentChooese.ToString();
            costText.text = "需要消耗现金" + currentChooese * price;
        });
    }


    public void Buy()
    {
        if (Closing)
        {
            return;
        }
        AdManager.Event("marketAdd", string.Empty,string.Empty);
        MainGamePanel.playerData.maxMarketCount += currentChooese;
        // The cost uses the price fixed in SetInfo. That price stays valid because the batch never
        // crosses into the next hundred.
        MainGamePanel.playerData.cashMoney -= currentChooese * price;
        UIManager.ins.GetPanel<MainGamePanel>().UpdateCangkuCount(true);
        UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
        OnExit();
    }

    public void FreeAdd()
    {
        AdManager.Instance.ShowRewardAD(new Action(() =>
        {
            MainGamePanel.playerData.maxMarketCount += 20;  
            UIManager.ins.GetPanel<MainGamePanel>().UpdateCangkuCount(true);
            CloseBtnClick();
            AdManager.Event("ad_marketAdd", string.Empty,string.Empty);
        }));
    }

    /// <summary>
    /// The price per slot doubles with each hundred of current capacity: 10000 at 100–199, up to
    /// 2560000 at 900 or more. Below 100 the price is 0.
    /// </summary>
    public decimal GetCurrentPrice(int currentCount)
    {
        if (currentCount >=900)
        {
            return 2560000;
        }
        else if (currentCount >= 800)
        {
            return 1280000;
        }
        else if (currentCount >= 700)
        {
            return 640000;
        }
        else if (currentCount >= 600)
        {
            return 320000;
        }
        else if (currentCount >= 500)
        {
            return 160000;
        }
        else if (currentCount >= 400)
        {
            return 80000;
        }
        else if (currentCount >= 300)
        {
            return 40000;
        }
        else if (currentCount >= 200)
        {
            return 20000;
        }
        else if (currentCount >= 100)
        {
            return 10000;
        }
        else
        {
            return 0;
        }
    }
}
