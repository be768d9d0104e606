/*
 * One official event row filled by TableAsset.Load. Each int field is read from the column with
 * the same name, and UID returns ID.
 */
using System;
using UnityEngine;

[Serializable]
public class officialEventData : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public int official;
    [SerializeField]
    public string desc;
    [SerializeField]
    public int moneyAdd;
    [SerializeField]
    public int percent;

    public int UID
    {
        get { return ID; }
    }
    public void PostLoad()
    {

    }
}
