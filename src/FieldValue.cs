/// <summary>
/// The order QueryParams sorts a field by.
/// </summary>
public enum FieldValue
{
	Descending
}
