/// <summary>
/// Generic static shortcuts that forward to Table&lt;T&gt;, so callers can write
/// Tables.Find&lt;T&gt;(id) without naming the table class.
/// </summary>
public static class Tables
{
    //根据id寻找行
    public static T Find<T>(int id) where T : BaseData
    {
        return Table<T>.Find(id);
    }
    //得到总行数
    public static int GetRowCount<T>() where T : BaseData
    {
        return Table<T>.GetRowCount();
    }
    //根据行数寻找行
    public static T GetRow<T>(int row) where T : BaseData
    {
        return Table<T>.GetRow(row);
    }
    //根据id寻找行的行数
    public static int FindRow<T>(int id) where T : BaseData
    {
        return Table<T>.FindRow(id);
    }
}
