/// <summary>
/// A readonly report description. The kind-only constructor leaves Title, Source and Items null,
/// while the other two constructors fix Kind to List and set Items, wrapping a single item in a new
/// FieldValueList.
/// </summary>
public sealed class ReportRequest
{
	public readonly RecordKind Kind;

	public readonly string Title;

	public readonly RecordOwner Source;

	public readonly FieldValueList Items;

	public ReportRequest(RecordKind kind)
	{
		Kind = kind;
	}

	public ReportRequest(string title, RecordOwner source, FieldValue2 item)
	{
		Kind = RecordKind.List;
		Title = title;
		Source = source;
		Items = new FieldValueList();
		Items.Add(item);
	}

	public ReportRequest(string title, RecordOwner source, FieldValueList items)
	{
		Kind = RecordKind.List;
		Title = title;
		Source = source;
		Items = items;
	}
}
