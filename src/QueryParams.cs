/// <summary>
/// The sort order of a query.
/// </summary>
public sealed class QueryParams
{
	public string OrderBy = string.Empty;

	public void gz(string field, FieldValue order)
	{
		OrderBy = " ORDER BY " + field + (order == FieldValue.Descending ? " DESC" : string.Empty);
	}
}
