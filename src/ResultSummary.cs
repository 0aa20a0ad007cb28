/// <summary>
/// Immutable set of five values that RemoteClient.ReadSummary builds in the order it reads them
/// from the reply.
/// </summary>
public sealed class ResultSummary
{
    public readonly string Name;
    public readonly int Count;
    public readonly string Path;
    public readonly string Owner;
    public readonly string Label;

    public ResultSummary(string name, int count, string path, string owner, string label)
    {
        this.Name = name;
        this.Count = count;
        this.Path = path;
        this.Owner = owner;
        this.Label = label;
    }
}
