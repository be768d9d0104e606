/*
 * One row of the land table, filled by TableAsset.Load. Load matches the tab-separated column
 * headers to these public field names and converts each cell to the field's type.
 */
using UnityEngine;
using System;

[Serializable]
public class LandTable : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public string name;
    [SerializeField]
    public double taxRate;
    [SerializeField]
    public int startTax;
    [SerializeField]
    public int priceBaseLine;
    [SerializeField]
    public double priceMinRate;
    [SerializeField]
    public int firstBuy;
    [SerializeField]
    public double flowMin;
    [SerializeField]
    public double flowMax;
    [SerializeField]
    public int offcialUnlock;
    [SerializeField]
    public int reputation;
    [SerializeField]
    public double money;
    [SerializeField]
    public string specialEvent;
    [SerializeField]
    public string specialID;
    [SerializeField]
    public string desc;


    /// <summary>
    /// ID is the key that Table and TableAsset use to index rows.
    /// </summary>
    public int UID
    {
        get { return ID; }
    }
    public void PostLoad()
    {

    }
}
