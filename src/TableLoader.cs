/*
 * Awake loads every game table into its static Table<T> cache, each from the Resources asset named
 * after its asset class.
 */
using UnityEngine;

public class TableLoader : MonoBehaviour
{
    public static void LoadTable<T, T2>() where T : BaseData where T2 : TableAsset<T>, new()
    {
        Table<T>.Load<T2>(string.Empty);
    }

    private void Awake()
    {
        LoadTable<dailyEventData, dailyEventDataAsset>();
        LoadTable<shopItemData, shopItemDataAsset>();
        LoadTable<reputationEventData, reputationEventDataAsset>();
        LoadTable<levelEventData, levelEventDataAsset>();
        LoadTable<officialEventData, officialEventDataAsset>();
        LoadTable<adEventData, adEventDataAsset>();
        LoadTable<achievementData, achievementDataAsset>();
        LoadTable<recordData, recordDataAsset>();
        LoadTable<rateData, rateDataAsset>();
        // This must run before any PlayerData is built, because the PlayerData constructor reads
        // the land rows.
        LoadTable<LandTable, LandTableAsset>();
    }
}
