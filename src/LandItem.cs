/*
 * Fills one row of the land list and forwards its buttons to other panels. InitLandItem puts the
 * row into one of three states: owned, which shows buy/sell controls; unlocked but not owned,
 * which shows a create control; or locked until an official rank is reached. It then fills in the
 * icon, name, tax rate, current price, average cost and units held. The stored id is what the
 * create, buy, sell and info buttons pass on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class LandItem : MonoBehaviour
{
    public Image icon;
    public Text price;
    public Text cost;
    public Text hold;
    public Text rate;
    public Text landName;
    public Text LockedTips;//上锁
    private int id;

    public GameObject BuyAndSellObj;//有土地时开启
    public GameObject CreateLandObj;//没有土地开启
    public GameObject LockedLandObj;//等级不够开启        

    public void InitLandItem(int ID)
    {
        decimal cost = 0;
        int hold = 0;
        id = ID;
        //购买过土地的话
        if (MainGamePanel.playerData.ownLands.ContainsKey(ID))
        {
            cost = MainGamePanel.playerData.ownLands[ID].cost;//花费
            hold = MainGamePanel.playerData.ownLands[ID].hold;//持有
            CreateLandObj.SetActive(false);
            LockedLandObj.SetActive(false);
            BuyAndSellObj.SetActive(true);
        }
        else
        {
            // Land unlocks once the player's Official value reaches the table's offcialUnlock
            // threshold.
            if (MainGamePanel.playerData.Official >= Table<LandTable>.Find(id).offcialUnlock)
            {
                CreateLandObj.SetActive(true);
                BuyAndSellObj.SetActive(false);
                LockedLandObj.SetActive(false);
            }
            else
            {
                LockedTips.text = string.Format("官职为{0}时\n解锁", Table<LandTable>.Find(id).offcialUnlock);
                LockedLandObj.SetActive(true);
                CreateLandObj.SetActive(false);
                BuyAndSellObj.SetActive(false);
            }
        }        
        icon.sprite = Resources.Load<Sprite>("Sprite/CityName/" + ID);//图标
        icon.SetNativeSize();
        LandTable landTable = Table<LandTable>.Find(ID);

        landName.text = landTable.name;//名称
        // The tax rate is a fraction shown as a percentage. For example, 0.05 shows as "5%".
        rate.text = (landTable.taxRate*100).ToString()+"%";//税率
        price.text = String.Format("{0:c2}", MainGamePanel.playerData.landPrices[ID]).Replace("$",string.Empty);//价格
        if (MainGamePanel.playerData.ownLands.ContainsKey(ID))
        {
            if (MainGamePanel.playerData.ownLands[ID].hold > 0)
            {
                // Total cost becomes the average cost per unit. For example, 30 spent over 10 held
                // shows 3.00.
                cost = cost / MainGamePanel.playerData.ownLands[ID].hold;
                this.cost.text = String.Format("{0:c2}", cost).Replace("$", string.Empty);//平均价格
            }
            else
            {
                // With nothing held, the total cost is shown as is, which avoids dividing by zero.
                this.cost.text = String.Format("{0:c2}", cost).Replace("$", string.Empty);//平均价格
            }
        }
        else
        {
            // Land that isn't owned shows a cost of 0.
            this.cost.text = String.Format("{0:c2}", cost).Replace("$", string.Empty);//平均价格
        }
        // The currency format with "$" removed prints the held count with group separators.
        this.hold.text = String.Format("{0:c0}", hold).Replace("$", string.Empty);//持有
    }

    //创建
    public void CreateBtnClick()
    {
        UIManager.ins.GetPanel<BuyLandPanel>().SetInfomation(id);
    }
    //购买
    public void BuyLand()
    {
        // false opens the exchange panel in buy mode, and true (below) opens it in sell mode.
        UIManager.ins.GetPanel<LandExchangePanel>().SetInfomation(id,false);
    }
    //出售
    public void SellLand()
    {
        UIManager.ins.GetPanel<LandExchangePanel>().SetInfomation(id,true);
    }

    public void OnIconInfomationClick()
    {
        UIManager.ins.GetPanel<GameTipPanel>().SetInfomation(id);
    }
}
