using System;

/// <summary>
/// Thrown by ValueSerializer.Transfer when the host answers with a non-zero status.
/// </summary>
public sealed class DataException : Exception
{
    public readonly ErrorCode Code;

    public DataException(ErrorCode code, string message) : base(message)
    {
        this.Code = code;
    }
}
