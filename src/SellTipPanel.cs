/*
 * A sell dialog for one warehouse entry. SetInfo stores the purchase price, the current market
 * price and the held quantity. The slider picks a share of that quantity and keeps the proceeds
 * and profit texts current. Buy passes the chosen count to playerData.Sell and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SellTipPanel : BasePanel
{
    public Text nameText;
    public Image itemimage;
    public Slider slider;
    public Text currentText;
    public Text sellText;
    public Text sellOwnText;

    int maxCount;
    int currentCount;
    decimal price;
    decimal sellPrice;
    int id;

    private void Awake()
    {
        
    }

    private void OnEnable()
    {
        
    }

    public void CloseBtnClick()
    {
        OnExit();
    }

    public override void OnEnter()
    {
        OnStart();
    }

    public override void OnExit()
    {
        OnEnd();
    }

    public void SetInfo(Sprite image, string name,OwnItem ownItem)
    {
        price = ownItem.itemPrice;
        // Throws if the item is not in this year's market.
        sellPrice = MainGamePanel.marketItems[ownItem.itemID].price;
        id = ownItem.itemID;
        itemimage.sprite = image;
        itemimage.SetNativeSize();
        nameText.text = name;
        maxCount = ownItem.itemNum;
        // The dialog opens at the full quantity.
        currentCount = maxCount;
        sellText.text = "卖出可获得" +  currentCount * sellPrice;
        sellOwnText.text = "卖出可盈利" + currentCount *  (sellPrice - price);
        currentText.text = currentCount.ToString();

        slider.interactable = true;
        slider.value = 2;

        // Removes the listeners from any previous item so only this item's handler updates the
        // texts.
        slider.onValueChanged.RemoveAllListeners();
        slider.onValueChanged.AddListener((float values) =>
        {
            // The cast truncates; 7 held at 0.5 gives 3.
            currentCount = (int)(maxCount * values);
            currentText.text = currentCount.ToString();
            sellText.text = "卖出可获得" + currentCount * sellPrice;
            sellOwnText.text = "卖出可盈利" + currentCount * (sellPrice - price);
        });
    }

    public void Buy()
    {
        // Stops a second sale while the panel is closing.
        if (Closing)
            return;

        MainGamePanel.playerData.Sell(id,currentCount);
        OnExit();
    }
}
