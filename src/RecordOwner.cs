/// <summary>
/// The source a ReportRequest names; it carries no data of its own.
/// </summary>
public sealed class RecordOwner
{
}
