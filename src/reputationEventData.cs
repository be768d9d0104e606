/*
 * One reputation event row. TableAsset.Load sets each field from the column with the same name and
 * indexes the row by ID.
 */
using System;
using UnityEngine;

[Serializable]
public class reputationEventData : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public int reputation;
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
