/*
 * One owned stack of goods: item ID, average unit cost as kept by PlayerData.Buy, and count.
 */
using UnityEngine;


public class OwnItem
{
    public int itemID;
    public decimal itemPrice;
    public int itemNum;

    public OwnItem(int id , decimal price,int num)
    {
        itemID = id;
        itemPrice = price;
        itemNum = num;
    }
}
