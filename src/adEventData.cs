/*
 * One ad event row, filled by TableAsset.Load from columns named after these fields. Int columns
 * must hold whole numbers; a cell such as 1.5 fails conversion and leaves the field at 0.
 */
using System;
using UnityEngine;

[Serializable]
public class adEventData : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public string desc;
    [SerializeField]
    public int percent;
    [SerializeField]
    public string ads;
    [SerializeField]
    public int money;
    [SerializeField]
    public int reputation;
    [SerializeField]
    public int level;
    [SerializeField]
    public int official;
    [SerializeField]
    public string special;
    [SerializeField]
    public string specialID;



    public int UID
    {
        get { return ID; }
    }
    public void PostLoad()
    {

    }
}
