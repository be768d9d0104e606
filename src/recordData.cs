/*
 * One record row with term and desc columns, indexed by ID through UID.
 */
using System;
using UnityEngine;

[Serializable]
public class recordData : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public int term;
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
