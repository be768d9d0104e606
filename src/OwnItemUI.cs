/*
 * Shows one owned inventory item: its name from the shop table, its price, its count, and a sprite
 * loaded from Resources by item ID. Clicking the item opens the sell dialog only when the market
 * currently lists that item.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class OwnItemUI : MonoBehaviour
{
    public decimal currentPrice; //盘面价格
    public int ID;
    public Text nameText;
    public Text priceText;
    public Image image;
    public Text num;
    private OwnItem _ownItem;

    /// <summary>
    /// The item's ID must exist in shopItemData, and the sprite is expected at
    /// Resources/Sprite/&lt;itemID&gt;. SetNativeSize resizes the image to that sprite.
    /// </summary>
    public void SetInfo(OwnItem ownItem)
    {
        _ownItem = ownItem;
        currentPrice = ownItem.itemPrice;
        ID = ownItem.itemID;

        var shopData = Table<shopItemData>.Find(ID);

        nameText.text = shopData.name;
        priceText.text = currentPrice.ToString();
        num.text = ownItem.itemNum.ToString();
        image.sprite = Resources.Load<Sprite>("Sprite/" + ownItem.itemID);
        image.SetNativeSize();
    }

    /// <summary>
    /// Uses the OwnItem stored by SetInfo, so SetInfo must run before the first click.
    /// </summary>
    public void Click()
    {
        //打开出售界面
        if (MainGamePanel.marketItems.ContainsKey(_ownItem.itemID))
        {
            UIManager.ins.GetPanel<SellTipPanel>().SetInfo(image.sprite, nameText.text, _ownItem);
            UIManager.ins.GetPanel<SellTipPanel>().OnEnter();
        }
        else
        {
            GameTip.ShowTip("市场没有这种需求");
        }
    }
}
