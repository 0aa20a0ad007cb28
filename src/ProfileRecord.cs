/// <summary>
/// Immutable bundle of seven values describing one profile, each set once by the constructor.
/// RemoteClient.ReadProfile returns one, and ReadProfileList collects them into a RecordList.
/// </summary>
public sealed class ProfileRecord
{
    public readonly string Title;
    public readonly string Address;
    public readonly string Login;
    public readonly SecurityMode Security;
    public readonly string Region;
    public readonly bool Enabled;
    public readonly string Comment;

    public ProfileRecord(string title, string address, string login, SecurityMode security, string region, bool enabled, string comment)
    {
        this.Title = title;
        this.Address = address;
        this.Login = login;
        this.Security = security;
        this.Region = region;
        this.Enabled = enabled;
        this.Comment = comment;
    }
}
