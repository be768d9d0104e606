/*
 * Lets the player buy or sell units of one land, picked by a slider. SetInfomation takes the land
 * id and a sell flag and works out the most units that can be traded: everything held when
 * selling, or whatever cash affords at the current price when buying. The slider scales that
 * maximum into ExchangeNumber and updates the tips. OnExchangeBtnClick then applies the trade to
 * MainGamePanel.playerData, refreshes the main panel's land list and money, and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LandExchangePanel : BasePanel
{
    public Slider slider;
    public Image icon;
    public Text landName;
    public Text buyNumber;
    public Text exchangeType;
    public Text tips;

    private int ID;//id
    private bool OnSell;
    private int ExchangeNumber;//交易数
    private int CanExchangeNumber;//可交易的数量
    public override void OnExit()
    {
        OnEnd();
    }
    void Start()
    {
        slider.onValueChanged.AddListener(delegate (float value)
        {
            OnSliderValueChanged(value);
        });
    }


    public override void SetInfomation(params object[] args)
    {
        // Resets the slider to full, which matches ExchangeNumber being set to the maximum at the
        // end.
        slider.value = 1;
        OnStart();
        ID = (int)args[0];
        icon.sprite = Resources.Load<Sprite>("Sprite/CityName/" + ID);
        icon.SetNativeSize();
        OnSell = (bool)args[1];
        landName.text = Table<LandTable>.Find(ID).name;
        if (OnSell)
        {            
            exchangeType.text = "卖出";
            CanExchangeNumber = MainGamePanel.playerData.ownLands[ID].hold;
            // The sale value is units held times the current price, and profit is that minus the
            // recorded cost. For example, 10 units at 3.5 gives 35, and a cost of 30 gives a
            // profit of 5.
            decimal sellMoneyer = CanExchangeNumber * (decimal)MainGamePanel.playerData.landPrices[ID];
            decimal profit = sellMoneyer - MainGamePanel.playerData.ownLands[ID].cost;
            if (profit > 0)
            {
                tips.text = "卖出可盈利" + string.Format("{0:C0}", profit).Replace("$", string.Empty) + "\n卖出可获得" + string.Format("{0:C0}", sellMoneyer).Replace("$",string.Empty);
            }
            else
            {
                // Non-positive profit is printed with F0 rather than the currency format.
                tips.text = "卖出可盈利" + profit.ToString("F0") + "\n卖出可获得" + string.Format("{0:C0}", sellMoneyer).Replace("$", string.Empty);
            }
            buyNumber.text = CanExchangeNumber.ToString();
        }
        else
        {           
            exchangeType.text = "投资";
            // The maximum purchase is cash divided by price, floored. For example, 1000 cash at a
            // price of 30 gives 33.
            CanExchangeNumber = (int)Mathf.Floor((float)((double)MainGamePanel.playerData.cashMoney / MainGamePanel.playerData.landPrices[ID]));            
            tips.text = "最多可以买" + string.Format("{0:C0}", CanExchangeNumber).Replace("$",string.Empty) + "平方";
            buyNumber.text =CanExchangeNumber.ToString();
        }
        // Defaults to the full amount, which agrees with the slider being at 1.
        ExchangeNumber = CanExchangeNumber;
    }

    //UI界面点击事件
    public void OnExchangeBtnClick()
    {
        if (OnSell)
        {
            decimal sellMoneyer = ExchangeNumber * (decimal)MainGamePanel.playerData.landPrices[ID];
            // Proceeds are rounded to a whole number by formatting with F0 and parsing back.
            MainGamePanel.playerData.cashMoney += decimal.Parse(sellMoneyer.ToString("F0"));
            MainGamePanel.playerData.ownLands[ID].hold -= ExchangeNumber;
            //是否为全部卖出
            if (MainGamePanel.playerData.ownLands[ID].hold <= 0)
            {
                // The land's entry is dropped once nothing is left held.
                MainGamePanel.playerData.ownLands.Remove(ID);
            }
            else
            {
                //计算卖出去土地的花费
                decimal _cost = decimal.Parse((MainGamePanel.playerData.ownLands[ID].cost / CanExchangeNumber * ExchangeNumber).ToString("F0"));
                // Lowers the cost basis in proportion to the units sold, using CanExchangeNumber
                // (the amount held when the panel opened). For example, cost 30 and 10 held,
                // selling 4, removes 12 and leaves 18.
                MainGamePanel.playerData.ownLands[ID].cost -= _cost;
            }
        }
        else
        {
            decimal buyMoney = ExchangeNumber * (decimal)MainGamePanel.playerData.landPrices[ID];
            MainGamePanel.playerData.cashMoney -= buyMoney;
            // Buying indexes ownLands[ID] directly, so an entry for this land must already exist.
            MainGamePanel.playerData.ownLands[ID].hold += ExchangeNumber;
            MainGamePanel.playerData.ownLands[ID].cost += buyMoney;
        }
        //刷新数据
        UIManager.ins.GetPanel<MainGamePanel>().InitLandItem();
        UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
        OnExit();
    }

    //滑动Slider回调
    private void OnSliderValueChanged(float value)
    {
        // The value is truncated, not rounded. For example, 33 × 0.5 gives 16.
        ExchangeNumber = (int)(CanExchangeNumber * value);
        buyNumber.text = ExchangeNumber.ToString();
        decimal buyNum = ExchangeNumber * (decimal)MainGamePanel.playerData.landPrices[ID];
        // This is the cost basis of the chosen share of holdings, and it only matters when
        // selling. The zero check avoids dividing by zero when nothing can be traded.
        decimal sellNum = CanExchangeNumber == 0 ? 0 : MainGamePanel.playerData.ownLands[ID].cost / CanExchangeNumber * ExchangeNumber;
        decimal profit = buyNum - sellNum;
        if (OnSell)
        {
            if (profit > 0)
            {
                tips.text = "卖出可盈利" + string.Format("{0:C0}", profit).Replace("$",string.Empty)+ "\n卖出可获得" + string.Format("{0:C0}", buyNum).Replace("$",string.Empty);
            }
            else
            {
                tips.text = "卖出可盈利" + profit.ToString("F0") + "\n卖出可获得" + string.Format("{0:C0}", buyNum).Replace("$", string.Empty) ;
            }
        }
        else
        {
            // When buying, only the quantity and the total price are shown.
            tips.text = "购买" + ExchangeNumber + "平方,需要花费" + String.Format("{0:c0}", buyNum).Replace("$", string.Empty);
        }
    }
}
