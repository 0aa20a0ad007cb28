/*
 * Fills a DataTable from the DataStore's DataSet with records read page by page from the database,
 * filtered against a license record. The constructor stores the session, license record and store,
 * and looks up the target table once. Import clears that table and builds a filter string from the
 * license key. It then walks each page of query results, asking IsIncluded about every record and
 * letting AddRow copy the accepted ones into new rows. Cancellation reported by the session stops
 * the walk and makes Import return false.
 */
using System;
using System.Data;

internal sealed class DataImporter
{
	private RecordReader reader;

	private string licenseFilter;

	private DataTable table;

	private AppContext session;

	private LicenseRecord sink;

	private DataStore config;

	public DataImporter(AppContext session, LicenseRecord sink, DataStore config)
	{
		Session(session);
		Sink(sink);
		Config(config);
		table = Config().GetDataSet().Tables[StringTable.gn(-1172029960)];
	}

	public AppContext Session()
	{
		return session;
	}

	public void Session(AppContext value)
	{
		session = value;
	}

	public LicenseRecord Sink()
	{
		return sink;
	}

	public void Sink(LicenseRecord value)
	{
		sink = value;
	}

	public DataStore Config()
	{
		return config;
	}

	public void Config(DataStore value)
	{
		config = value;
	}

	public bool Import()
	{
		bool result = false;
		result = ImportAll();
		return result;
	}

	private bool ImportAll()
	{
		// Rows from any earlier import are dropped first, so running Import twice does not stack
		// duplicate rows.
		table.Clear();
		// The per-record probe in IsIncluded uses this same format, so being listed is a substring
		// test of the formatted id inside the formatted key.
		licenseFilter = string.Format(StringTable.gn(-1172030006), Sink().GetLicenseKey());
		ColumnList2 columns = QueryRunner.SelectBuilder.Build(new string[1]
		{
			StringTable.gn(-1172030632)
		});
		// Offsets advance 0, 10000, 20000 and so on. The loop ends only when Select returns null,
		// never on a short page.
		int pageSize = 10000;
		int offset = 0;
		while (true)
		{
			reader = QueryRunner.Select(Session().GetDatabase().GetClient(), StringTable.gn(-1172029986), columns, null, null, offset, pageSize);
			if (reader == null)
			{
				break;
			}
			// A do-while handles the reader's current record before calling MoveNext, so each
			// page's first record is processed as returned.
			do
			{
				if (IsIncluded())
				{
					AddRow();
				}
				// Cancellation is checked after every record, whether or not it was added, and
				// rows already added stay in the table.
				if (Session().IsCancelled())
				{
					return false;
				}
			}
			while (reader.MoveNext());
			offset += pageSize;
		}
		return true;
	}

	/// <summary>
	/// Each row gets a fresh Guid, fixed zero, empty and false defaults, one integer and six string
	/// fields copied from the current record, and four empty strings.
	/// </summary>
	private void AddRow()
	{
		DataRow dataRow = table.NewRow();
		dataRow[StringTable.gn(-1172030643)] = Guid.NewGuid();
		dataRow[StringTable.gn(-1172030047)] = 0;
		dataRow[StringTable.gn(-1172030030)] = string.Empty;
		dataRow[StringTable.gn(-1172030075)] = false;
		dataRow[StringTable.gn(-1172030059)] = false;
		dataRow[StringTable.gn(-1172030104)] = false;
		dataRow[StringTable.gn(-1172030138)] = reader.GetField(StringTable.gn(-1172030707)).AsInt32();
		dataRow[StringTable.gn(-1172030121)] = reader.GetField(StringTable.gn(-1172030170)).AsString();
		dataRow[StringTable.gn(-1172030164)] = reader.GetField(StringTable.gn(-1172030152)).AsString();
		dataRow[StringTable.gn(-1172030199)] = reader.GetField(StringTable.gn(-1172030234)).AsString();
		dataRow[StringTable.gn(-1172030218)] = reader.GetField(StringTable.gn(-1172030265)).AsString();
		dataRow[StringTable.gn(-1172030249)] = reader.GetField(StringTable.gn(-1172030298)).AsString();
		dataRow[StringTable.gn(-1172030296)] = reader.GetField(StringTable.gn(-1172030279)).AsString();
		dataRow[StringTable.gn(-1172030327)] = string.Empty;
		dataRow[StringTable.gn(-1172030311)] = string.Empty;
		dataRow[StringTable.gn(-1172030359)] = string.Empty;
		dataRow[StringTable.gn(-1172030341)] = string.Empty;
		table.Rows.Add(dataRow);
	}

	/// <summary>
	/// With the sink disabled, every record is included. Otherwise a record is kept only when
	/// exactly one of listed and synced is true: listed and unsynced gives true, while both true or
	/// both false gives false.
	/// </summary>
	private bool IsIncluded()
	{
		bool flag = false;
		if (Sink().GetIsEnabled())
		{
			int id = reader.GetField(StringTable.gn(-1172030703)).AsInt32();
			bool listed = licenseFilter.Contains(string.Format(StringTable.gn(-1172030006), id.ToString()));
			bool synced = Sink().GetIsSynced();
			if (!listed && !synced)
			{
				return flag;
			}
			if (listed && synced)
			{
				return flag;
			}
		}
		return true;
	}
}
