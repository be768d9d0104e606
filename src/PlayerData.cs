/*
 * Holds the player's run state: age, standing, cash, owned goods and land, and current land
 * prices. Buy and Sell move cash and adjust ownItems, then ask MainGamePanel to redraw the owned
 * list. SetTotleMoney recomputes net worth from cash, goods valued at current market prices and
 * land valued from landPrices. GetLeftSpace turns the owned unit count into remaining capacity,
 * which the market UI checks before offering a purchase.
 */
using System;
using System.Collections.Generic;


public class PlayerData
{
    /// <summary>
    /// 现在年龄
    /// </summary>
    public int currentAge ;
    /// <summary>
    /// 最大可玩年龄
    /// </summary>
    public int maxAge ;
    /// <summary>
    /// 现在级别
    /// </summary>
    public int level;
    /// <summary>
    /// 现在声望
    /// </summary>
    public int reputation ;
    /// <summary>
    /// 现金砖石
    /// </summary>
    public decimal cashMoney;
    /// <summary>
    /// 商品总值
    /// </summary>
    public decimal totleMoney;
    /// <summary>
    /// 商品格子总量
    /// </summary>
    public int maxMarketCount;
    /// <summary>
    /// 现在官职
    /// </summary>
    public int Official ;
    /// <summary>
    /// 观看广告次数
    /// </summary>
    public int adCount;
    /// <summary>
    /// 所有拥有的商品
    /// </summary>
    public Dictionary<int, OwnItem> ownItems;
    /// <summary>
    /// 最高止损
    /// </summary>
    public decimal maxMoney;
    /// <summary>
    /// 最高市值年龄
    /// </summary>
    public int maxMoneyAge;

    /// <summary>
    /// Owned land keyed by land ID. SetTotleMoney looks up every key here in landPrices as well.
    /// </summary>
    public Dictionary<int, OwnLand> ownLands;
    /// <summary>
    /// Current price per land ID, seeded from LandTable.priceBaseLine.
    /// </summary>
    public Dictionary<int,double> landPrices;

    public PlayerData()
    {
        currentAge = 20;
        maxAge = 70;
        level = 0;
        reputation = 5;
        adCount = 0;
        maxMarketCount = 100;
        totleMoney = 100000;
        cashMoney = 100000;
        Official = 0;
        maxMoney = 0;
        maxMoneyAge = 20;
        ownItems = new Dictionary<int, OwnItem>();
        ownLands = new Dictionary<int, OwnLand>();
        landPrices = new Dictionary<int, double>();
        // Table<LandTable> must already be loaded (TableLoader.Awake does this); otherwise
        // landPrices starts empty.
        foreach (LandTable item in Table<LandTable>.values)
        {
            landPrices.Add(item.ID, item.priceBaseLine);
        }
    }

    public void SetTotleMoney(Dictionary<int, MarketItem> marketItems)
    {
        decimal _totleMoney = cashMoney;
        if (ownItems.Count > 0)
        {
            foreach (var item in ownItems)
            {
                // Goods the market currently lists are valued at today's price; others fall back
                // to their average purchase cost.
                if (marketItems.ContainsKey(item.Value.itemID))
                {
                    _totleMoney += item.Value.itemNum * marketItems[item.Value.itemID].price;
                }
                else
                {
                    _totleMoney += item.Value.itemNum * item.Value.itemPrice;
                }
            }
        }
        if (ownLands.Count > 0)
        {
            foreach (int key in ownLands.Keys)
            {
                // The "F0" format rounds the double product to a whole number before parsing, so
                // 1234.6 × 2 = 2469.2 becomes 2469.
                _totleMoney += Decimal.Parse((landPrices[key] * ownLands[key].hold).ToString("F0"));
            }
        }
        totleMoney = _totleMoney;
    }

    /// <summary>
    /// Returns the market entry for the item's ID, or null when the market does not list it.
    /// </summary>
    public MarketItem CheckInMarketItems(OwnItem _ownItem, Dictionary<int, MarketItem> marketItems)
    {
        if (marketItems.ContainsKey(_ownItem.itemID))
        {
            return marketItems[_ownItem.itemID];
        }
        else
        {
            return null;
        }

    }

    public void Buy(int id ,decimal price,int num)
    {
        // A zero-quantity buy changes nothing and skips the UI refresh.
        if(num == 0)
        {
            return;
        }
        cashMoney -= price * num;
        if (!ownItems.ContainsKey(id))
        {
            ownItems.Add(id, new OwnItem(id, price, num));
        }
        else
        {
            OwnItem item = ownItems[id];
            decimal _totlePrice = item.itemPrice * item.itemNum;
            // The new average cost is truncated: 10 owned at 100 plus 5 bought at 130 gives (1000
            // + 650) / 15 = 110.
            item.itemPrice = (int)((_totlePrice + price * num)/ (item.itemNum + num));
            item.itemNum += num;
        }
        UIManager.ins.GetPanel<MainGamePanel>().RefreshOwnItem();
    }
    public void Sell(int id , int num)
    {
        if (ownItems.ContainsKey(id))
        {
            OwnItem item = ownItems[id];
            // Proceeds use the current price in MainGamePanel.marketItems rather than the stored
            // cost, rounded with F0, so the id must be listed there.
            cashMoney += Decimal.Parse((MainGamePanel.marketItems[id].price * num).ToString("F0"));
            // Selling exactly the held count removes the entry, which frees all of its units in
            // GetLeftSpace.
            if(num == item.itemNum)
            {
                ownItems.Remove(id);
            }
            else
            {
                item.itemNum -= num;
            }
        }
        else
        {
            return;
        }
        UIManager.ins.GetPanel<MainGamePanel>().RefreshOwnItem();
    }
    /// <summary>
    /// Counts units, not entries: 100 slots holding 30 of one item and 20 of another leaves 50.
    /// </summary>
    public int GetLeftSpace()
    {
        int _space = maxMarketCount;
        foreach (var item in ownItems)
        {
            _space -= item.Value.itemNum;
        }
        return _space;
    }
}
