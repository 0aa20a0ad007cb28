using System;

/// <summary>
/// One field's value, as written to or read from the database.
/// </summary>
public sealed class FieldValue2
{
	public readonly object Value;

	public FieldValue2(object value)
	{
		Value = value;
	}

	public static FieldValue2 amq(int value)
	{
		return new FieldValue2(value);
	}

	public static FieldValue2 amt(string value)
	{
		return new FieldValue2(value);
	}

	public static FieldValue2 amu(bool value)
	{
		return new FieldValue2(value);
	}

	public int AsInt32()
	{
		return Convert.ToInt32(Value);
	}

	public string AsString()
	{
		return Convert.ToString(Value);
	}
}
