/// <summary>
/// The host's reply code for the last command, sent as one byte.
/// </summary>
public enum ServerReply : byte
{
    Ok = 0,
    Failed = 1
}
