/*
 * Fills a land-purchase dialog for one land ID and carries out the purchase. SetInfomation opens
 * the panel, stores the ID from args[0], and fills the icon, name, area and tip texts from
 * LandTable and the player's per-land prices. OnBuyLandBtnClick later uses that stored ID to check
 * official rank, ownership and cash. If all pass, it deducts the cost, records an OwnLand and
 * refreshes the main panel's land list and money.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyLandPanel : BasePanel
{
    public Image icon;//题图
    public Text LandName;//城市名
    public Text tips1, tips2;//提示文字
    public Text buyNumbers;//购买面积
    private int ID;
    private bool OnSell;//买还是卖
    public override void OnEnter()
    {
        OnStart(null);
    }
    public override void OnExit()
    {
        OnEnd(null);
    }
    public void OnCloSeClick()
    {
        OnExit();
    }
    public override void SetInfomation(object[] args)
    {
        OnEnter();
        // args[0] must be a boxed int, or the cast throws.
        ID = (int)args[0];
        icon.sprite = Resources.Load<Sprite>("Sprite/CityName/" + ID);
        icon.SetNativeSize();
        LandName.text = Table<LandTable>.Find(ID).name;
        tips1.gameObject.SetActive(true);
        tips2.gameObject.SetActive(true);
        // Currency format with zero decimals adds group separators; the dollar sign is stripped,
        // so 12345 shows as 12,345 under a culture using $.
        buyNumbers.text = string.Format("{0:c0}", Table<LandTable>.Find(ID).firstBuy).Replace("$", string.Empty);
        // Total cost is the per-unit land price times the first-buy area, the same product the
        // purchase checks against cash.
        tips1.text = "初次购买领地必须花费" + string.Format("{0:c0}", MainGamePanel.playerData.landPrices[ID] * (Table<LandTable>.Find(ID).firstBuy)).Replace("$", string.Empty);
        // taxRate is a fraction shown as a percent, so 0.05 displays as 5.
        tips2.text = string.Format("预计{0}年后开始盈利，盈利率为{1}%", Table<LandTable>.Find(ID).startTax, Table<LandTable>.Find(ID).taxRate * 100); ;
    }
    public void OnBuyLandBtnClick()
    {
        // Too low an official rank closes the panel at once without buying.
        if (Table<LandTable>.Find(ID).offcialUnlock > MainGamePanel.playerData.Official)
        {
            GameTip.ShowTip("官职等级不足");
            gameObject.SetActive(false);
            return;
        }
        // A purchase is allowed only while the player owns no land at all.
        if (MainGamePanel.playerData.ownLands.Count == 0)
        {
            if (MainGamePanel.playerData.cashMoney >= (decimal)MainGamePanel.playerData.landPrices[ID] * Table<LandTable>.Find(ID).firstBuy)
            {
                // The charged cost is rounded to a whole number through "F0" and parsing, while
                // the cash check and the stored OwnLand value use the unrounded product.
                decimal cost = decimal.Parse((MainGamePanel.playerData.landPrices[ID] * (Table<LandTable>.Find(ID).firstBuy)).ToString("F0"));
                MainGamePanel.playerData.cashMoney -= cost;
                UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
                OwnLand tempOwnLand = new OwnLand(ID, (decimal)MainGamePanel.playerData.landPrices[ID] * Table<LandTable>.Find(ID).firstBuy, Table<LandTable>.Find(ID).firstBuy, MainGamePanel.playerData.currentAge);
                // Keyed by land ID; the collection is empty on this path, so the key cannot
                // already exist.
                MainGamePanel.playerData.ownLands.Add(ID, tempOwnLand);
                UIManager.ins.GetPanel<MainGamePanel>().InitLandItem();
                UIManager.ins.GetPanel<MainGamePanel>().UpdateMoney(true);
            }
            else
            {
                GameTip.ShowTip("资金不足");
            }
        }
        else
        {
            GameTip.ShowTip("已经有一块领地了");
        }
        // Reached after success or either refusal, so the dialog always closes.
        gameObject.SetActive(false);

    }
}
