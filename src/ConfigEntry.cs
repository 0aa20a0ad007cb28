/// <summary>
/// A key paired with a FieldValue, both readonly and set only by the constructor.
/// </summary>
public sealed class ConfigEntry
{
	public readonly string Key;

	public readonly FieldValue Value;

	public ConfigEntry(string key, FieldValue value)
	{
		Key = key;
		Value = value;
	}
}
