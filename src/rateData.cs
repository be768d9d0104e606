/*
 * One rate row. Money, reputation and desc are read from columns with the same names, and UID
 * returns ID.
 */
using System;
using UnityEngine;

[Serializable]
public class rateData : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public int money;
    [SerializeField]
    public int reputation;
    [SerializeField]
    public string desc;

    public int UID
    {
        get { return ID; }
    }
    public void PostLoad()
    {

    }
}
