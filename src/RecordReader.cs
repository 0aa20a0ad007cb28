using System.Data;

/// <summary>
/// Rows of one query, starting on the first.
/// </summary>
public sealed class RecordReader
{
	private readonly DataTable rows;

	private int index;

	public RecordReader(DataTable rows)
	{
		this.rows = rows;
	}

	public FieldValue2 GetField(string name)
	{
		return new FieldValue2(rows.Rows[index][name]);
	}

	public bool MoveNext()
	{
		index++;
		return index < rows.Rows.Count;
	}
}
