/*
 * One row in the market list. SetInfo fills its labels and icon, and Click later uses those stored
 * values to open either the ad panel or the buy prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarketItemUI : MonoBehaviour
{
    public decimal currentPrice;
    public int ID;
    public Text nameText;
    public Text priceText;
    public Image image;

    /// <summary>
    /// 设置UI信息
    /// </summary>
    /// <param name="_ID">物品ID</param>
    /// <param name="_name">物品名称</param>
    /// <param name="_currentPrice">物品现在价格</param>
    public void SetInfo(int _ID, string _name, decimal _currentPrice)
    {
        currentPrice = _currentPrice;
        nameText.text = _name;
        ID = _ID;
        priceText.text = _currentPrice.ToString();
        // The icon must sit in Resources under Sprite/ and be named by the item ID, for example
        // Sprite/12.
        image.sprite = Resources.Load<Sprite>("Sprite/" + _ID);
        image.SetNativeSize();
    }
    public void Click()
    {
        // GetLeftSpace subtracts every owned unit from the slot capacity, so a full inventory
        // shows the ADPanel offer of type UpMarket instead of the buy prompt.
        if (MainGamePanel.playerData.GetLeftSpace() <= 0)
        {
            UIManager.ins.GetPanel<ADPanel>().SetInfo(ADPanel.RewardType.UpMarket);
            UIManager.ins.GetPanel<ADPanel>().OnEnter();
        }
        else
        {
            UIManager.ins.GetPanel<BuyTipPanel>().SetInfo(image.sprite, nameText.text, currentPrice, MainGamePanel.playerData.cashMoney, ID);
            UIManager.ins.GetPanel<BuyTipPanel>().OnEnter();
        }
    }

}
