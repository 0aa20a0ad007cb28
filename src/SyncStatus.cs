/// <summary>
/// Status that Sync passes to RecordSyncer.Run; New is its only member.
/// </summary>
internal enum SyncStatus
{
	New
}
