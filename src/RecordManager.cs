/*
 * Records milestone text as the player progresses, and produces a final rating from the highest
 * tiers reached. Check maps money, level and official to tier codes and keeps the highest code
 * seen for each. It adds a record entry keyed by category × 1000 + code the first time that key
 * appears. Init clears all of this for a new run.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordManager : MonoBehaviour
{
    private static RecordManager _instance;

    public Dictionary<int, string> recordString = new Dictionary<int, string>();

    [HideInInspector]
    public List<string> kingEvent = new List<string>();

    public static RecordManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<RecordManager>();
            }

            return _instance;
        }
    }

    public int maxGoldCode = 1;
    public int maxlevelCode = 1;
    public int maxreputationCode = 1;
    public int maxofficialCode = 1;

    public void Init()
    {
        maxGoldCode = 1;
        maxlevelCode = 1;
        maxreputationCode = 1;
        maxofficialCode = 1;
        recordString = new Dictionary<int, string>();
    }

    public void Check()
    {
        //金钱数据
        int goldChangeData = 1;
        PlayerData playerData = MainGamePanel.playerData;
        // Tiers use strict greater-than. For example, 9,000,000 is over 8,000,000 but not over
        // 95,000,000, so it becomes tier 3 and record key 1003.
        if (playerData.totleMoney > 1000000000)
        {
            goldChangeData = 5;
        }
        else if (playerData.totleMoney > 95000000)
        {
            goldChangeData = 4;
        }
        else if (playerData.totleMoney > 8000000)
        {
            goldChangeData = 3;
        }
        else if (playerData.totleMoney > 100000)
        {
            goldChangeData = 2;
        }

        // Max codes only grow, so a tier once reached is kept even if money later drops.
        maxGoldCode = Mathf.Max(maxGoldCode, goldChangeData);

        CheckReord(1, maxGoldCode);

        int repChange = 1;
        // Level tier is level + 1, so level 0 maps to code 1 and key 2001.
        repChange = playerData.level + 1;
        maxlevelCode = Mathf.Max(maxlevelCode, repChange);
        CheckReord(2, maxlevelCode);

        int revolChange = 1;
        repChange = playerData.reputation + 1;
        maxreputationCode = Mathf.Max(revolChange, maxreputationCode);
        CheckReord(3, maxreputationCode);

        int official = 1;
        // Official tier is Official + 1, recorded under keys starting at 4001.
        official = playerData.Official + 1;
        maxofficialCode = Mathf.Max(maxofficialCode, official);
        CheckReord(4, maxofficialCode);
    }

    /// <summary>
    /// Adds an entry only when recordData has a row for the key and the key is not yet recorded.
    /// The row's desc is formatted with the player's current age as {0}.
    /// </summary>
    public void CheckReord(int id, int code)
    {
        recordData recordData = Table<recordData>.Find(id * 1000 + code);
        if (recordData != null && !recordString.ContainsKey(id * 1000 + code))
        {
            recordString.Add(id * 1000 + code, string.Format(recordData.desc, MainGamePanel.playerData.currentAge));
        }
    }

    /// <summary>
    /// Returns the desc of the first rateData row whose money and reputation match the current max
    /// gold and reputation codes. It returns an empty string when no row matches.
    /// </summary>
    public string GetRate()
    {
        foreach (var value in Table<rateData>.values)
        {
            if (value.money == maxGoldCode && value.reputation == maxreputationCode)
            {
                return value.desc;
            }
        }

        return string.Empty;
    }
}
