using System.Collections.Generic;

/// <summary>
/// Field names and values of one record, in the order they were added.
/// </summary>
public sealed class DataObject
{
	public readonly List<KeyValuePair<string, FieldValue2>> Fields = new List<KeyValuePair<string, FieldValue2>>();

	public void abd(string field, FieldValue2 value)
	{
		Fields.Add(new KeyValuePair<string, FieldValue2>(field, value));
	}
}
