/// <summary>
/// A table row: UID is its lookup key; PostLoad runs once its fields are filled.
/// </summary>
public interface BaseData
{
    int UID { get; }

    void PostLoad();
}
