/*
 * Rolls a fresh price and price state for one shop item from its shopItemData row.
 */
using UnityEngine;

public class MarketItem : MonoBehaviour
{
    public enum State
    {
        normal,
        xuezhaun,
        xuekui
    }
    public State state;
    public shopItemData _shopItemData;
    public decimal price;

    public MarketItem(shopItemData sidata)
    {
        _shopItemData = sidata;
        CheckPrice();
    }
    /// <summary>
    /// 进入商店后更新商品价格
    /// </summary>
    public void CheckPrice() 
    {
        // The int arguments pick the integer overload, so the upper bound is exclusive: pricemin
        // 100 and pricemax 200 give 100 to 199.
        decimal tempPrice = UnityEngine.Random.Range(_shopItemData.pricemin, _shopItemData.pricemax);
        // The 0-99 roll is split into bands. With normalprobability 60 and lowprobability 20,
        // rolls 0-59 stay normal, 60-79 use lowcoefficient and 80-99 use highcoefficient.
        int randomNum = UnityEngine.Random.Range(0, 100);
        if (randomNum < _shopItemData.normalprobability)
        {
            //正常价格
            state = State.normal;
        }
        else if (randomNum < _shopItemData.normalprobability + _shopItemData.lowprobability)
        {
            //降价了
            state = State.xuekui;
            tempPrice = (decimal)((float)tempPrice * _shopItemData.lowcoefficient);
        }
        else
        {
            //涨价
            state = State.xuezhaun;
            tempPrice *= _shopItemData.highcoefficient;

        }
        // Drops any fraction, so 150 × 0.85 = 127.5 becomes 127.
        price = (int)tempPrice;

    }
}
