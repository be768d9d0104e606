/*
 * Parses a tab-separated text table into rows of T. The first line gives the column names. Each
 * later non-blank line becomes one T whose public fields are set from the column with the same
 * name; PostLoad then runs and the row is indexed by UID. Rows with too few cells are logged and
 * skipped. Cells that fail to convert are logged and leave that field at its default. Later rows
 * that repeat a UID are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


[Serializable]
public class TableAsset<T> : ScriptableObject where T : BaseData
{
    public Dictionary<int, int> indexes = new Dictionary<int, int>();
    public List<T> values = new List<T>();
    public string file = string.Empty;

    public void Load(TextReader reader, string path = "")
    {
        this.file = path;
        this.indexes.Clear();
        this.values.Clear();
        string line = string.Empty;
        int lineIndex = 0;
        string[] headers = new string[0];
        while ((line = reader.ReadLine()) != null)
        {
            if (lineIndex == 0)
            {
                headers = line.Split(new char[]
                {
                    '\t'
                });
                lineIndex++;
            }
            else if (lineIndex != -1)
            {
                // Blank or whitespace-only lines still advance lineIndex, so logged line numbers
                // keep counting every line read.
                if (line.Trim() == string.Empty)
                {
                    lineIndex++;
                }
                else
                {
                    string[] cells = line.Split(new char[]
                    {
                        '\t'
                    });
                    // Guards cells[column] below, since a row shorter than the header could index
                    // past its end. Extra cells beyond the headers are ignored.
                    if (cells.Length < headers.Length)
                    {
                        string message = string.Format("Not match Line:{0} in Table:{1}", lineIndex, Table<T>.file);
                        Debug.LogError(message);
                        lineIndex++;
                    }
                    else
                    {
                        Type rowType = typeof(T);
                        T row = (T)Activator.CreateInstance(rowType);
                        System.Reflection.FieldInfo[] fields = rowType.GetFields();
                        foreach (System.Reflection.FieldInfo fieldInfo in fields)
                        {
                            // Header names are matched exactly and case-sensitively. Fields with
                            // no matching column keep their default.
                            int column = Array.IndexOf<string>(headers, fieldInfo.Name);
                            // Empty cells are skipped, leaving the field at its default: 0 for
                            // numbers, null for strings.
                            if (column >= 0 && cells[column].Length > 0)
                            {
                                try
                                {
                                    // Headers "ID\tname" and the line "3\tfoo" set ID = 3 and name
                                    // = "foo". Text such as "abc" in an int column throws and is
                                    // handled by the catch.
                                    fieldInfo.SetValue(row, Convert.ChangeType(cells[column], fieldInfo.FieldType));
                                }
                                catch (Exception e)
                                {
                                    string message2 = string.Format("Can't Parse Line:{0} Field:{1} Value:{2} in Table:{3} {4}", new object[]
                                    {
                                        lineIndex,
                                        fieldInfo,
                                        cells[column],
                                        Table<T>.file,
                                        e.Message
                                    });
                                    Debug.LogError(message2);
                                }
                            }
                        }
                        row.PostLoad();
                        // The first row with a given UID wins; later duplicates are dropped
                        // without any log entry.
                        if (!this.indexes.ContainsKey(row.UID))
                        {
                            this.values.Add(row);
                            this.indexes.Add(row.UID, this.values.Count - 1);
                        }
                        lineIndex++;
                    }
                }
            }
            else
            {
                lineIndex++;
            }
        }
        // The reader is closed here, so callers cannot reuse it.
        reader.Close();
    }
}
