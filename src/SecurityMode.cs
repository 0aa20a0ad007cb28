/// <summary>
/// A profile's security setting, sent by the host as a number.
/// </summary>
public enum SecurityMode
{
}
