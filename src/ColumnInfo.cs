/// <summary>
/// Immutable name and type pair; LowerName is the name lowercased once, for ColumnList.FindColumn.
/// </summary>
public sealed class ColumnInfo
{
    public readonly string Name;
    public readonly string Type;
    public readonly string LowerName;

    public ColumnInfo(string name, string type)
    {
        this.Name = name;
        this.Type = type;
        this.LowerName = name.ToLower();
    }
}
