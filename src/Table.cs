/*
 * A static cache per row type: each T gets its own indexes and values, shared across the whole
 * game. Load copies rows out of a TableAsset loaded from Resources and maps each UID to its list
 * position. Find, GetRow and FindRow all read from those two collections.
 */
using System.Collections.Generic;
using UnityEngine;

public class Table<T> : ScriptableObject where T : BaseData
{
    public static Dictionary<int, int> indexes = new Dictionary<int, int>();
    public static List<T> values = new List<T>();
    public static string file = string.Empty;

    public static void Load<T2>(string path = "") where T2 : TableAsset<T>, new()
    {
        Table<T>.file = path;

        // Clearing first lets a repeat Load replace the table instead of appending to it.
        Table<T>.indexes.Clear();
        Table<T>.values.Clear();

        // The asset must exist in Resources under the type's name, or asset is null here.
        T2 asset = Resources.Load<T2>(typeof(T2).ToString());

        for (int i = 0; i < asset.values.Count; i++)
        {
            Table<T>.values.Add(asset.values[i]);
            // A repeated UID in the asset's list makes Dictionary.Add throw here.
            Table<T>.indexes.Add(asset.values[i].UID, Table<T>.values.Count - 1);
        }
    }

    /// <summary>
    /// 根据ID检索值
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static T Find(int id)
    {
        int index = 0;
        if (Table<T>.indexes.TryGetValue(id, out index))
        {
            return Table<T>.values[index];
        }
        // Returns default(T) for an unknown id, which is null for the row classes shown.
        return default(T);
    }

    public static int GetRowCount()
    {
        return Table<T>.values.Count;
    }

    public static T GetRow(int row)
    {
        // -1 matches FindRow's not-found result, so GetRow(FindRow(id)) returns the default
        // instead of throwing.
        if (row == -1 || row >= Table<T>.values.Count)
        {
            return default(T);
        }
        return Table<T>.values[row];
    }

    /// <summary>
    /// 根据ID检索行数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int FindRow(int id)
    {
        int index = 0;
        if (Table<T>.indexes.TryGetValue(id, out index))
        {
            return index;
        }
        return -1;

    }

}
