/// <summary>
/// A non-zero status the host answers with.
/// </summary>
public enum ErrorCode
{
    NotFound = 1,
    UnknownCommand = 2
}
