/*
 * A list of column descriptors whose FindColumn lowercases the requested name and returns the
 * first column with an equal LowerName, or null.
 */
using System.Collections.Generic;

public sealed class ColumnList : List<ColumnInfo>
{
	public ColumnInfo FindColumn(string name)
	{
		name = name.ToLower();
		using (IEnumerator<ColumnInfo> enumerator = this.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ColumnInfo current = enumerator.Current;
				if (current.LowerName == name)
				{
					return current;
				}
			}
		}
		return null;
	}
}
