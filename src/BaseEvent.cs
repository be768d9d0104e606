/*
 * Unifies rows from four event tables into one shape that the event panel can show. Daily rows
 * fill a yes cost, a no cost and, when the row flags them, two possible outcomes for each answer.
 * Reputation, level and official rows fill only a threshold, a trigger percent, the text and a
 * single acknowledgement cost that carries a money reward. Fields that a given row kind does not
 * set keep their defaults: 0 for numbers and null for objects.
 */
using System;
using UnityEngine;

public class BaseEvent
{
    /// <summary>
    /// Set from the source row's ID; EventManager uses it as the dictionary key, so it must be
    /// unique within each table.
    /// </summary>
    public int ID;
    /// <summary>
    /// Daily events only: the minimum player reputation at which the event can be drawn.
    /// </summary>
    public int reputationInterval;
    public string eventString;
    public int eventWeight;
    /// <summary>
    /// Non-daily events only: the player stat (reputation, level or official) must be at least this
    /// for the event to be eligible.
    /// </summary>
    public int limit;
    /// <summary>
    /// Non-daily events only: the chance out of 100 that an eligible event is actually shown.
    /// </summary>
    public int percent;
    public Cost YesCost;
    /// <summary>
    /// Null for reputation, level and official events, which have only a YesCost.
    /// </summary>
    public Cost NoCost;

    /// <summary>
    /// Inside BaseEvent, the name Action refers to the nested class below, not System.Action, so
    /// these fields hold outcome data rather than delegates.
    /// </summary>
    public Action Y1Action;
    public Action Y2Action;
    public Action N1Action;
    public Action N2Action;

    /// <summary>
    /// What answering yes or no changes: a button label plus deltas for money, reputation, level
    /// and official, and two special-event integers.
    /// </summary>
    public class Cost
    {
        public string Desc;
        public int Money;
        public int Reputation;
        public int Level;
        public int Official;
        public int SpecialEvent;
        public int SpecialID;
    }

    /// <summary>
    /// One possible outcome of an answer, with its result text, a probability weight and stat
    /// deltas. Unlike Cost, the special-event fields are strings.
    /// </summary>
    public class Action
    {
        public string Result;
        public int Probability;
        public int Money;
        public int Reputation;
        public int Level;
        public int Official;
        public string SpecialEvent;
        public string SpecialID;
    }

    /// <summary>
    /// Copies a daily row field by field. Level is read from the row's Y1Revel, Y2Revel, N1Revel
    /// and N2Revel columns.
    /// </summary>
    public BaseEvent(dailyEventData dailyEventData)
    {
        ID = dailyEventData.ID;
        eventString = dailyEventData.event2;
        eventWeight = dailyEventData.weights;
        reputationInterval = dailyEventData.reputationInterval;

        
        YesCost = new Cost();
        YesCost.Desc = dailyEventData.Yes;
        YesCost.Money = dailyEventData.YMoney;
        YesCost.Reputation = dailyEventData.YReputation;
        YesCost.Level = dailyEventData.YLevel;
        YesCost.Official = dailyEventData.YOfficial;
        YesCost.SpecialEvent = dailyEventData.YSpecialEvent;
        YesCost.SpecialID = dailyEventData.YSpecialID;
        

        NoCost = new Cost();
        NoCost.Desc = dailyEventData.NO;
        NoCost.Money = dailyEventData.NMoney; 
        NoCost.Reputation =dailyEventData.NReputation;
        NoCost.Level = dailyEventData.NLevel;
        NoCost.Official = dailyEventData.NOfficial;
        NoCost.SpecialEvent = dailyEventData.NSpecialEvent;
        NoCost.SpecialID = dailyEventData.NSpecialID;

        // The outcome pair is built only when the flag is exactly "yes" (case-sensitive).
        // Otherwise Y1Action and Y2Action stay null, and callers must handle an answer with no
        // follow-up.
        if (dailyEventData.YIsYesResult.Equals("yes"))
        {
            Y1Action = new Action();
            Y1Action.Result = dailyEventData.Y1Result;
            Y1Action.Probability = dailyEventData.Y1Probability;
            Y1Action.Money = dailyEventData.Y1Money;
            Y1Action.Reputation = dailyEventData.Y1Reputation;
            Y1Action.Level = dailyEventData.Y1Revel;
            Y1Action.Official = dailyEventData.Y1Official;
            Y1Action.SpecialEvent = dailyEventData.Y1SpecialEvent;
            Y1Action.SpecialID = dailyEventData.Y1SpecialID;

            Y2Action = new Action();
            Y2Action.Result = dailyEventData.Y2Result;
            Y2Action.Probability = dailyEventData.Y2Probability;
            Y2Action.Money = dailyEventData.Y2Money;
            Y2Action.Reputation = dailyEventData.Y2Reputation;
            Y2Action.Level = dailyEventData.Y2Revel;
            Y2Action.Official = dailyEventData.Y2Official;
            Y2Action.SpecialEvent = dailyEventData.Y2SpecialEvent;
            Y2Action.SpecialID = dailyEventData.Y2SpecialID;
        }

        // The same rule applies to the no branch: N1Action and N2Action exist only when
        // NIsNoResult is exactly "yes".
        if (dailyEventData.NIsNoResult.Equals("yes"))
        {
            N1Action = new Action();
            N1Action.Result = dailyEventData.N1Result;
            N1Action.Probability = dailyEventData.N1Probability;
            N1Action.Money = dailyEventData.N1Money;
            N1Action.Reputation = dailyEventData.N1Reputation;
            N1Action.Level = dailyEventData.N1Revel;
            N1Action.Official = dailyEventData.N1Official;
            N1Action.SpecialEvent = dailyEventData.N1SpecialEvent;
            N1Action.SpecialID = dailyEventData.N1SpecialID;

            N2Action = new Action();
            N2Action.Result = dailyEventData.N2Result;
            N2Action.Probability = dailyEventData.N2Probability;
            N2Action.Money = dailyEventData.N2Money;
            N2Action.Reputation = dailyEventData.N2Reputation;
            N2Action.Level = dailyEventData.N2Revel;
            N2Action.Official = dailyEventData.N2Official;
            N2Action.SpecialEvent = dailyEventData.N2SpecialEvent;
            N2Action.SpecialID = dailyEventData.N2SpecialID;
        }
    }

    /// <summary>
    /// The three threshold-event constructors differ only in which stat feeds limit. Each gives a
    /// single acknowledgement button with a fixed label and a money reward.
    /// </summary>
    public BaseEvent(reputationEventData reputationEventData)
    {
        percent = reputationEventData.percent;
        limit = reputationEventData.reputation;
        ID = reputationEventData.ID;
        eventString = reputationEventData.desc;

        YesCost = new Cost();
        YesCost.Desc = "已阅";
        YesCost.Money = reputationEventData.moneyAdd;
    }

    public BaseEvent(levelEventData levelEventData)
    {
        percent = levelEventData.percent;
        limit = levelEventData.level;
        ID = levelEventData.ID;
        eventString = levelEventData.desc;

        YesCost = new Cost();
        YesCost.Desc = "已阅";
        YesCost.Money = levelEventData.moneyAdd;
    }

    public BaseEvent(officialEventData officialEventData)
    {
        percent = officialEventData.percent;
        limit = officialEventData.official;
        ID = officialEventData.ID;
        eventString = officialEventData.desc;

        YesCost = new Cost();
        YesCost.Desc = "已阅";
        YesCost.Money = officialEventData.moneyAdd;
    }
}
