using System;

/// <summary>
/// Base of the host clients: holds the host and the session key that every request carries.
/// </summary>
public abstract class ClientBase
{
    private readonly MemoryHost host;
    private readonly string sessionKey;

    protected ClientBase()
    {
        this.host = new MemoryHost();
        this.sessionKey = Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// Opens a request with no row version and no password hash; the command is written first.
    /// </summary>
    protected ValueSerializer gu(string command, bool hasDebug)
    {
        ValueSerializer serializer = new ValueSerializer(this.host, null, null, this.sessionKey, hasDebug);
        serializer.Write(command);
        return serializer;
    }

    /// <summary>
    /// Reads one profile in the order of the ProfileRecord constructor.
    /// </summary>
    protected ProfileRecord gu(ValueSerializer serializer)
    {
        string title = serializer.ReadString();
        string address = serializer.ReadString();
        string login = serializer.ReadString();
        SecurityMode security = (SecurityMode)serializer.ReadInt32();
        string region = serializer.ReadString();
        bool enabled = serializer.ReadBool();
        string comment = serializer.ReadString();
        return new ProfileRecord(title, address, login, security, region, enabled, comment);
    }
}
