/*
 * Makes sure a record exists in one database table for a given SyncStatus and, for the New status,
 * fills that record with default values after copying a file next to the database. Run stores the
 * status and calls SyncRecord, which looks for a matching record using two formatted conditions.
 * If none matches, SyncRecord inserts one whose id is one past the highest existing id. Run
 * returns true only when the New path reaches ApplyDefaults and that succeeds; for any other
 * status it returns false. Failures are logged through the session and reported as false.
 */
using System;
using System.IO;

internal sealed class RecordSyncer
{
	private AppContext session;

	private SyncStatus status;

	public RecordSyncer(AppContext session)
	{
		Session(session);
	}

	public AppContext Session()
	{
		return session;
	}

	public void Session(AppContext value)
	{
		session = value;
	}

	public SyncStatus Status()
	{
		return status;
	}

	public void Status(SyncStatus value)
	{
		status = value;
	}

	public bool Run(SyncStatus value)
	{
		bool result = false;
		Status(value);
		result = SyncRecord();
		return result;
	}

	private bool SyncRecord()
	{
		bool flag = false;
		// Both strings stay empty for any status other than New. They feed both the lookup
		// conditions and the fields of an inserted record.
		string text = string.Empty;
		string text2 = string.Empty;
		SyncStatus current = Status();
		if (current == SyncStatus.New)
		{
			text = StringTable.gn(-1172023001);
			text2 = StringTable.gn(-1172022986);
		}
		int num = 0;
		ServiceCall call = Session().GetDatabase().GetClient();
		string tableName = StringTable.gn(-1172022978);
		string[] array = new string[2];
		array[0] = string.Format(StringTable.gn(-1172023039), text2);
		array[1] = string.Format(StringTable.gn(-1172023009), text);
		// A non-null reader means a matching record exists, and its id is reused instead of
		// inserting.
		RecordReader reader = QueryRunner.Select(call, tableName, QueryRunner.SelectBuilder.Build(array), null, null, 0, -1);
		if (reader != null)
		{
			num = reader.GetField(StringTable.gn(-1172030707)).AsInt32();
		}
		else
		{
			// The new id is the highest existing id plus one: a highest of 41 gives 42, and an
			// empty table gives 0 from GetLastId, so 1.
			int lastId = GetLastId();
			num = lastId + 1;
			DataObject record = new DataObject();
			record.abd(StringTable.gn(-1172030707), FieldValue2.amq(num));
			record.abd(StringTable.gn(-1172023063), FieldValue2.amt(text2));
			record.abd(StringTable.gn(-1172023041), FieldValue2.amt(text));
			// If the insert throws, the failure is logged and ApplyDefaults is skipped.
			try
			{
				Session().GetDatabase().GetClient().gu(StringTable.gn(-1172022978), record);
			}
			catch
			{
				Session().LogError(StringTable.gn(-1172023103));
				return flag;
			}
		}
		// Only New goes on to ApplyDefaults, with the id that was either found or inserted.
		SyncStatus afterInsert = Status();
		if (afterInsert == SyncStatus.New)
		{
			flag = ApplyDefaults(num);
		}
		return flag;
	}

	/// <summary>
	/// Sorts the table descending by the id field and reads one record at offset 0. It returns 0
	/// when the table has no records.
	/// </summary>
	private int GetLastId()
	{
		int result = 0;
		QueryParams queryParams = new QueryParams();
		queryParams.gz(StringTable.gn(-1172030707), FieldValue.Descending);
		RecordReader reader = QueryRunner.Select(Session().GetDatabase().GetClient(), StringTable.gn(-1172022978), null, null, queryParams, 0, 1);
		if (reader != null)
		{
			result = reader.GetField(StringTable.gn(-1172030707)).AsInt32();
		}
		return result;
	}

	/// <summary>
	/// Copies a file from a path built on the session's od() to a path built on the database's
	/// pn(), overwriting any existing file. It then updates the record with this id with fixed
	/// values. One of those values is the same suffix string used for the copy's destination name.
	/// </summary>
	private bool ApplyDefaults(int id)
	{
		string text = Session().od() + StringTable.gn(-1172023212);
		string text2 = Session().GetDatabase().pn() + StringTable.gn(-1172023263);
		try
		{
			File.Copy(text, text2, true);
		}
		catch (Exception ex)
		{
			// A failed copy logs both paths and the exception message, then returns before any
			// database write.
			Session().LogError(string.Format(StringTable.gn(-1172023266), text, text2, ex.Message));
			return false;
		}
		DataObject record = new DataObject();
		record.abd(StringTable.gn(-1172022399), FieldValue2.amt(StringTable.gn(-1172022379)));
		record.abd(StringTable.gn(-1172022416), FieldValue2.amu(true));
		record.abd(StringTable.gn(-1172022458), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022455), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022436), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022482), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022477), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022525), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022507), FieldValue2.amt(StringTable.gn(-1172023263)));
		record.abd(StringTable.gn(-1172022554), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022552), FieldValue2.amu(true));
		record.abd(StringTable.gn(-1172022531), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022579), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022564), FieldValue2.amt(string.Empty));
		record.abd(StringTable.gn(-1172022610), FieldValue2.amt(StringTable.gn(-1172022593)));
		record.abd(StringTable.gn(-1172022649), FieldValue2.amt(StringTable.gn(-1172022593)));
		record.abd(StringTable.gn(-1172022636), FieldValue2.amu(true));
		try
		{
			// The same gu call used for the insert, given here a condition formatted with the id
			// so that only that record is targeted.
			Session().GetDatabase().GetClient().gu(StringTable.gn(-1172022978), record, QueryRunner.SelectBuilder.Build(new string[1]
			{
				string.Format(StringTable.gn(-1172017692), id)
			}));
		}
		catch
		{
			Session().LogError(StringTable.gn(-1172022627));
			return false;
		}
		return true;
	}
}
