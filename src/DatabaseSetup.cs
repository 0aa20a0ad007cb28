/// <summary>
/// The query quota: its limit and running count, kept in the QueryQuota table.
/// </summary>
internal sealed class DatabaseSetup
{
	private const string TableName = "QueryQuota";

	private readonly AppContext session;

	public DatabaseSetup(AppContext session)
	{
		this.session = session;
	}

	public int GetQueryLimit()
	{
		return Read("query_limit");
	}

	public int GetQueryCount()
	{
		return Read("query_count");
	}

	public void SetQueryCount(int value)
	{
		DataObject record = new DataObject();
		record.abd("query_count", FieldValue2.amq(value));
		session.GetDatabase().GetClient().gu(TableName, record, null);
	}

	private int Read(string field)
	{
		return QueryRunner.Select(session.GetDatabase().GetClient(), TableName, null, null, null, 0, 1).GetField(field).AsInt32();
	}
}
