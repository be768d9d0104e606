/*
 * One achievement row. TableAsset.Load fills each field from the column with the same name, and
 * UID returns ID.
 */
using System;
using UnityEngine;

[Serializable]
public class achievementData : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public string achievementName;
    [SerializeField]
    public string achievementLogic;
    [SerializeField]
    public string isShow;

    public void PostLoad()
    {

    }
    public int UID
    {
        get { return ID; }
    }
}
