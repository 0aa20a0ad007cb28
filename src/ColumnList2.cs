using System.Collections.Generic;

/// <summary>
/// Conditions of a query, each given SQL; they are joined with AND.
/// </summary>
public sealed class ColumnList2 : List<string>
{
}
