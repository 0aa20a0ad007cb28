/// <summary>
/// Immutable wrapper holding one string, set once by the constructor.
/// </summary>
public sealed class TagHolder
{
    public readonly string Text;

    public TagHolder(string text)
    {
        this.Text = text;
    }
}
