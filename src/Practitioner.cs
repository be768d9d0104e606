/*
 * Tracks a player's age, reputation, cash, storage capacity and owned goods, and updates them as
 * goods are bought and sold against a market price table. Buy and Sell change cash and the
 * ownItems dictionary, then refresh the main game panel. SetTotleMoney values holdings at current
 * market prices, falling back to each item's stored cost. GetLeftSpace subtracts held quantities
 * from capacity.
 */
using System.Collections.Generic;
using UnityEngine;

public class Practitioner
{
    public int currentAge;
    public int maxAge;
    public int level;
    public int reputation;
    public decimal cashMoney;
    public decimal totleMoney;
    public int maxMarketCount;
    public int Official;//角色最高职位
    public int adCount;

    public Dictionary<int, OwnItem> ownItems;
    public Practitioner()
    {
        currentAge = 20;
        maxAge = 70;
        level = 0;
        reputation = 5;
        adCount = 0;
        maxMarketCount = 100;
        totleMoney = new decimal(100000);
        cashMoney = new decimal(100000);
        Official = 0;
        ownItems = new Dictionary<int, OwnItem>();
    }

    /// <summary>
    /// Example: cash 100000 plus 3 held units whose market price is 50 gives a total of 100150.
    /// </summary>
    public void SetTotleMoney(Dictionary<int, MarketItem> marketItems)
    {
        decimal money = cashMoney;
        if (ownItems.Count > 0)
        {
            foreach (var item in ownItems)
            {
                if(marketItems.ContainsKey(item.Value.itemID))
                {
                    money += (item.Value.itemNum) * marketItems[item.Value.itemID].price;
                }
                else
                {
                    money += (item.Value.itemNum) * item.Value.itemPrice;
                }
            }
        }

        totleMoney = money;
    }

    public MarketItem CheckInMarketItems(OwnItem _ownItem,Dictionary<int,MarketItem> marketItems)
    {
        if(marketItems.ContainsKey(_ownItem.itemID))
        {
            return marketItems[_ownItem.itemID];
        }
        return null;
    }

    public void Buy(int id,decimal price,int num)
    {
        if (num == 0)
            return;
        cashMoney -= price * num;
        if(!ownItems.ContainsKey(id))
        {
            ownItems.Add(id, new OwnItem(id, price, num));
        }
        else
        {
            OwnItem _ownitem = ownItems[id];
            decimal _oldMoney = _ownitem.itemPrice * _ownitem.itemNum;
            // The new average cost is the old total cost plus this purchase, divided by the new
            // count and truncated to an integer; for example, 2 units at 10 plus 2 at 15 gives
            // 50/4, stored as 12.
            _ownitem.itemPrice =(int) ((_oldMoney + price * num)/(_ownitem.itemNum+num));
            _ownitem.itemNum += num;
        }
        UIManager.ins.GetPanel<MainGamePanel>().RefreshOwnItem();
    }

    public void Sell(int id,int num)
    {
        if (ownItems.ContainsKey(id) )
        {
            OwnItem _ownItem = ownItems[id];
            // Proceeds use the current price in MainGamePanel.marketItems, not the stored cost.
            cashMoney += MainGamePanel.marketItems[id].price * num;
            // Selling exactly the held count removes the entry; any other count only lowers
            // itemNum.
            if (num == _ownItem.itemNum)
            {
                ownItems.Remove(id);
            }
            else
            {
                _ownItem.itemNum -= num;
            }
        }
        else
            return;
        UIManager.ins.GetPanel<MainGamePanel>().RefreshOwnItem();
    }

    public int GetLeftSpace()
    {
        // Each held unit takes one slot of maxMarketCount.
        int left = maxMarketCount;
        foreach(var _ownItem in ownItems)
        {
            left -= _ownItem.Value.itemNum;
        }
        return left;
    }
}
