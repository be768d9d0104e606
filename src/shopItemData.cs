/*
 * One shop item row. MarketItem.CheckPrice draws a price between pricemin and pricemax, then uses
 * the probability and coefficient columns to pick a price state.
 */
using System;
using UnityEngine;

[Serializable]
public class shopItemData : BaseData
{
    [SerializeField]
    public string name;
    [SerializeField]
    public int pricemin;
    [SerializeField]
    public int pricemax;
    /// <summary>
    /// normalprobability and lowprobability are compared against a 0-99 roll; any roll above both
    /// bands takes highcoefficient.
    /// </summary>
    [SerializeField]
    public int normalprobability;
    [SerializeField]
    public int normalcoefficient;
    [SerializeField]
    public int lowprobability;
    [SerializeField]
    public float lowcoefficient;
    [SerializeField]
    public int highprobability;
    [SerializeField]
    public int highcoefficient;
    [SerializeField]
    public string lowtext;
    [SerializeField]
    public string hightext;
    [SerializeField]
    public string default2;
    /// <summary>
    /// ID is declared late, but column order comes from the header row, not from field order.
    /// </summary>
    [SerializeField]
    public int ID;
    [SerializeField]
    public string Introduction;

    public int UID
    {
        get { return ID; }
    }
    public void PostLoad()
    {

    }
}
