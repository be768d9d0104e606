/*
 * Builds lookup tables of events at Start and chooses which event, ending or ad to show whenever
 * CheckEvent runs. checkingEventType is a cursor that moves down from ending through official,
 * level and reputation to daily. Each threshold check that shows nothing calls CheckEvent again,
 * so one call can cascade down until something is shown or the daily step is reached. Once the
 * cursor reaches none, calls go to CheckAdEvent, which first tests the four ending thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public enum EventType
    {
        none = -1,
        daily,
        reputation,
        level,
        official,
        ending
    }

    private static EventManager _instance;

    /// <summary>
    /// Starts at ending, the highest value, so the first pass begins at the top of the cascade.
    /// </summary>
    public EventType checkingEventType = EventType.ending;

    public static EventManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<EventManager>();
            }

            return _instance;
        }
    }

    public Dictionary<int, BaseEvent> totleDailyEvents;
    public Dictionary<int, BaseEvent> totlereputationEvents;
    public Dictionary<int, BaseEvent> totlelevelEvents;
    public Dictionary<int, BaseEvent> totleofficialEvents;
    public Dictionary<int, adEventData> totleadEventData;

    // Start is called before the first frame update
    void Start()
    {
        // Dictionary.Add throws on a duplicate ID, so each event table must have unique IDs.
        totleDailyEvents = new Dictionary<int, BaseEvent>();
        foreach (var value in Table<dailyEventData>.values)
        {
            totleDailyEvents.Add(value.ID, new BaseEvent(value));
        }

        totlereputationEvents = new Dictionary<int, BaseEvent>();
        foreach (var value in Table<reputationEventData>.values)
        {
            totlereputationEvents.Add(value.ID, new BaseEvent(value));
        }

        totlelevelEvents = new Dictionary<int, BaseEvent>();
        foreach (var value in Table<levelEventData>.values)
        {
            totlelevelEvents.Add(value.ID, new BaseEvent(value));
        }

        totleofficialEvents = new Dictionary<int, BaseEvent>();
        foreach (var value in Table<officialEventData>.values)
        {
            totleofficialEvents.Add(value.ID, new BaseEvent(value));
        }
    }

    /// <summary>
    /// Ending thresholds are tested in a fixed order: reputation, then level, then official, then
    /// money. Only the first one met is shown. If none is met, a random ad event row is shown with
    /// a chance of its percent out of 100.
    /// </summary>
    public void CheckAdEvent()
    {

        if (MainGamePanel.playerData.reputation >= 1500)
        {
            UIManager.ins.GetPanel<EndingTipPanel>().SetInfo(EndingTipPanel.EndingType.reputation);
            return;
        }

        if (MainGamePanel.playerData.level >= 4)
        {
            UIManager.ins.GetPanel<EndingTipPanel>().SetInfo(EndingTipPanel.EndingType.level);
            return;
        }

        if (MainGamePanel.playerData.Official >= 3)
        {
            UIManager.ins.GetPanel<EndingTipPanel>().SetInfo(EndingTipPanel.EndingType.office);
            return;
        }

        if (MainGamePanel.playerData.totleMoney >= 100000000)
        {
            UIManager.ins.GetPanel<EndingTipPanel>().SetInfo(EndingTipPanel.EndingType.coin);
            return;
        }

        adEventData adEventData = Table<adEventData>.values[UnityEngine.Random.Range(0,Table<adEventData>.values.Count)];
        if (UnityEngine.Random.Range(0,100) < adEventData.percent)
        {
            UIManager.ins.GetPanel<ADEventPanel>().SetInfo(adEventData);
            UIManager.ins.GetPanel<ADEventPanel>().OnEnter();
        }
    }

    /// <summary>
    /// Collects every reputation event whose limit is at most the player's reputation and picks one
    /// uniformly. It returns null when none qualify.
    /// </summary>
    BaseEvent GetRandomReputationEvent()
    {
        List<BaseEvent> reputations = new List<BaseEvent>();

        foreach (var value in totlereputationEvents)
        {
            if (value.Value.limit <= MainGamePanel.playerData.reputation)
            {
                reputations.Add(value.Value);
            }
        }

        if (reputations.Count > 0)
        {
            return reputations[UnityEngine.Random.Range(0,reputations.Count)];
        }

        return null;
    }

    BaseEvent GetRandomLevelEvent()
    {
        List<BaseEvent> levels = new List<BaseEvent>();

        foreach (var value in totlelevelEvents)
        {
            if (value.Value.limit <= MainGamePanel.playerData.level)
            {
                levels.Add(value.Value);
            }
        }

        if (levels.Count > 0)
        {
            return levels[UnityEngine.Random.Range(0, levels.Count)];
        }

        return null;
    }

    BaseEvent GetRandomOfficialEvent()
    {
        List<BaseEvent> Offcails = new List<BaseEvent>();

        foreach (var value in totleofficialEvents)
        {
            if (value.Value.limit <= MainGamePanel.playerData.Official)
            {
                Offcails.Add(value.Value);
            }
        }

        if (Offcails.Count > 0)
        {
            return Offcails[UnityEngine.Random.Range(0, Offcails.Count)];
        }

        return null;
    }

    int count = 0;
    /// <summary>
    /// Filters on reputationInterval rather than limit. When nothing qualifies, the reward-ad panel
    /// for raising reputation opens on the 1st, 6th, 11th and so on empty result, since count
    /// starts at 0 and grows only on empty results.
    /// </summary>
    BaseEvent GetRandomDailyEvent()
    {
        List<BaseEvent> dailyEvents = new List<BaseEvent>();

        foreach (var value in totleDailyEvents)
        {
            if (value.Value.reputationInterval <= MainGamePanel.playerData.reputation)
            {
                dailyEvents.Add(value.Value);
            }
        }

        if (dailyEvents.Count > 0)
        {
            return dailyEvents[UnityEngine.Random.Range(0, dailyEvents.Count)];
        }

        if (count % 5 == 0)
        {
            UIManager.ins.GetPanel<ADPanel>().SetInfo(ADPanel.RewardType.UpReputation);
            UIManager.ins.GetPanel<ADPanel>().OnEnter();
        }
        count++;
        return null;
    }

    public void CheckDailyEvent()
    {
        BaseEvent dailyEvent = GetRandomDailyEvent();
        if (dailyEvent != null)
        {
            UIManager.ins.GetPanel<EventPanel>().SetDailyEventInfo(dailyEvent);
            UIManager.ins.GetPanel<EventPanel>().OnEnter();
        }
    }

    public void CheckReputationEvent()
    {
        BaseEvent reputationEvent = GetRandomReputationEvent();
       
        // Random.Range(0, 100) gives 0 to 99, so percent 30 shows the event 30% of the time. A
        // percent of 0 never shows it. A failed roll or no eligible event moves on to the next
        // step through CheckEvent.
        if (reputationEvent != null && UnityEngine.Random.Range(0, 100) < reputationEvent.percent)
        {
            UIManager.ins.GetPanel<EventPanel>().SetOtherEventInfo(reputationEvent);
            UIManager.ins.GetPanel<EventPanel>().OnEnter();
        }
        else
        {
            CheckEvent();
        }
    }

    public void CheckLevelEvent()
    {
        BaseEvent levelEvent = GetRandomLevelEvent();
        if (levelEvent != null && UnityEngine.Random.Range(0, 100) < levelEvent.percent)
        {
            UIManager.ins.GetPanel<EventPanel>().SetOtherEventInfo(levelEvent);
            UIManager.ins.GetPanel<EventPanel>().OnEnter();
        }
        else
        {
            CheckEvent();
        }
    }

    public void CheckOfficialEvent()
    {

        BaseEvent officialEvent = GetRandomOfficialEvent();
        if (officialEvent != null && UnityEngine.Random.Range(0, 100) < officialEvent.percent)
        {
            UIManager.ins.GetPanel<EventPanel>().SetOtherEventInfo(officialEvent);
            UIManager.ins.GetPanel<EventPanel>().OnEnter();
        }
        else
        {
            CheckEvent();
        }
    }

    /// <summary>
    /// Does nothing until the "KingGuide" pref is nonzero and the player's age is at least 25.
    /// </summary>
    public void CheckEvent()
    {
        if (PlayerPrefs.GetInt("KingGuide", 0) == 0)
        {
            return;
        }

        if (MainGamePanel.playerData.currentAge < 25)
        {
            return;
        }


        switch (checkingEventType)
        {
            case EventType.daily:
                // Each case moves the cursor down one step before calling its check, so the
                // re-entrant CheckEvent call in that check sees the next type. From official, a
                // failed official roll goes to level, then reputation, then daily.
                checkingEventType--;
                // The daily check never calls CheckEvent again, so the cascade stops here whether
                // or not an event was found.
                CheckDailyEvent();
                break;
            case EventType.reputation:
                checkingEventType--;
                CheckReputationEvent();
                break;
            case EventType.level:
                checkingEventType--;
                CheckLevelEvent();
                break;
            case EventType.official:
                checkingEventType--;
                CheckOfficialEvent();
                break;
            // Ending only moves the cursor and recurses straight into the official step.
            case EventType.ending:
                checkingEventType--;
                CheckEvent();
                return;
            // Reached at none; the cursor is left unchanged here, so later calls keep going to
            // CheckAdEvent.
            default:
                CheckAdEvent();
                break;
        }
    }
}
