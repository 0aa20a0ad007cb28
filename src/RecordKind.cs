/// <summary>
/// Record kind; List is its only member.
/// </summary>
public enum RecordKind
{
	List
}
