/// <summary>
/// Builds and runs SELECT statements. Conditions are given SQL and go in as they are.
/// </summary>
public static class QueryRunner
{
	/// <summary>
	/// Returns a reader on the first matching row, or null when none match. A count of -1 reads
	/// every row from offset on. groupBy is unused.
	/// </summary>
	public static RecordReader Select(ServiceCall client, string table, ColumnList2 where, ColumnList2 groupBy, QueryParams order, int offset, int count)
	{
		string orderBy = order == null ? string.Empty : order.OrderBy;
		System.Data.DataTable rows = client.Fill("SELECT * FROM " + table + Where(where) + orderBy + " LIMIT " + count + " OFFSET " + offset);
		if (rows.Rows.Count == 0)
		{
			return null;
		}
		return new RecordReader(rows);
	}

	internal static string Where(ColumnList2 where)
	{
		if (where == null || where.Count == 0)
		{
			return string.Empty;
		}
		return " WHERE (" + string.Join(") AND (", where) + ")";
	}

	public static class SelectBuilder
	{
		/// <summary>
		/// Conditions joined with AND.
		/// </summary>
		public static ColumnList2 Build(string[] conditions)
		{
			ColumnList2 list = new ColumnList2();
			list.AddRange(conditions);
			return list;
		}
	}
}
