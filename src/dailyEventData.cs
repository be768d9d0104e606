/*
 * One daily event row loaded by TableAsset.Load. Load matches each column header to a field name,
 * so names such as event2, Y1Revel and NO must match the sheet exactly.
 */
using System;
using UnityEngine;

[Serializable]
public class dailyEventData : BaseData
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public string event2;
    [SerializeField]
    public int reputationInterval;
    [SerializeField]
    public int weights;
    /// <summary>
    /// The Y fields and N fields form two parallel blocks with the same layout: a label, direct
    /// values, and two alternative results, each with a probability.
    /// </summary>
    [SerializeField]
    public string Yes;
    [SerializeField]
    public int YMoney;
    [SerializeField]
    public int YReputation;
    [SerializeField]
    public int YLevel;
    [SerializeField]
    public int YOfficial;
    /// <summary>
    /// These are declared int, so their columns must hold whole numbers. Y1SpecialEvent and
    /// Y2SpecialEvent are strings and accept any text.
    /// </summary>
    [SerializeField]
    public int YSpecialEvent;
    [SerializeField]
    public int YSpecialID;
    [SerializeField]
    public string YIsYesResult;
    [SerializeField]
    public string Y1Result;
    [SerializeField]
    public int Y1Probability;
    [SerializeField]
    public int Y1Money;
    [SerializeField]
    public int Y1Reputation;
    [SerializeField]
    public int Y1Revel;
    [SerializeField]
    public int Y1Official;
    [SerializeField]
    public string Y1SpecialEvent;
    [SerializeField]
    public string Y1SpecialID;

    /// <summary>
    /// Y2 repeats the Y1 layout field for field.
    /// </summary>
    [SerializeField]
    public string Y2Result;
    [SerializeField]
    public int Y2Probability;
    [SerializeField]
    public int Y2Money;
    [SerializeField]
    public int Y2Reputation;
    [SerializeField]
    public int Y2Revel;
    [SerializeField]
    public int Y2Official;
    [SerializeField]
    public string Y2SpecialEvent;
    [SerializeField]
    public string Y2SpecialID;

    [SerializeField]
    public string NO;
    [SerializeField]
    public int NMoney;
    [SerializeField]
    public int NReputation;
    [SerializeField]
    public int NLevel;
    [SerializeField]
    public int NOfficial;
    /// <summary>
    /// As in the Y block, NSpecialEvent and NSpecialID are ints, while the N1 and N2 special fields
    /// are strings.
    /// </summary>
    [SerializeField]
    public int NSpecialEvent;
    [SerializeField]
    public int NSpecialID;
    [SerializeField]
    public string NIsNoResult;
    [SerializeField]
    public string N1Result;
    [SerializeField]
    public int N1Probability;
    [SerializeField]
    public int N1Money;
    [SerializeField]
    public int N1Reputation;
    [SerializeField]
    public int N1Revel;
    [SerializeField]
    public int N1Official;
    [SerializeField]
    public string N1SpecialEvent;
    [SerializeField]
    public string N1SpecialID;

    [SerializeField]
    public string N2Result;
    [SerializeField]
    public int N2Probability;
    [SerializeField]
    public int N2Money;
    [SerializeField]
    public int N2Reputation;
    [SerializeField]
    public int N2Revel;
    [SerializeField]
    public int N2Official;
    [SerializeField]
    public string N2SpecialEvent;
    [SerializeField]
    public string N2SpecialID;

    /// <summary>
    /// UID is ID, the key used by Tables.Find&lt;dailyEventData&gt;.
    /// </summary>
    public int UID
    {
        get { return ID; }
    }
    public void PostLoad()
    {

    }
}
