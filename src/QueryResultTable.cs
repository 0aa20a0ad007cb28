/*
 * Keeps a three-column DataTable (Guid, name, ColumnType), built on construction and refilled from
 * "uap_DataSetJson" through QueryRunner. ShowEditDialog refills the table first, then opens
 * EntryDialog bound to this object.
 */
using System;
using System.Data;
using System.Windows.Forms;

sealed class QueryResultTable {
  private AppContext session;
  private DataTable aDataTable;
  /// <summary>
  /// Set only through SetRow; nothing in this class reads it.
  /// </summary>
  private DataRow selectedDataRow;
  public QueryResultTable(AppContext value) {
    SetSession(value);
    CreateTable();
  }
  public AppContext GetSession() {
    return session;
  }
  public void SetSession(AppContext value) {
    session = value;
  }
  public System.Data.DataTable GetTable() {
    return aDataTable;
  }
  public void SetTable(DataTable value) {
    aDataTable = value;
  }
  public DataRow GetRow() {
    return selectedDataRow;
  }
  public void SetRow(DataRow value) {
    selectedDataRow = value;
  }
  /// <summary>
  /// Returns true only when the dialog closes with OK. If FillRows reports failure, the dialog is
  /// not shown.
  /// </summary>
  public bool ShowEditDialog() {
    bool returnValue = false;

    if(!FillRows()) { return returnValue; }

    using(EntryDialog entryDialog = new EntryDialog()) {
      entryDialog.SetResultTable(this);
      if(entryDialog.ShowDialog() == DialogResult.OK) {
        returnValue = true;
      }
    }

    return returnValue;
  }
  /// <summary>
  /// Clears and refills the table, and every record gets a fresh Guid, so row identities change on
  /// each call. Returns true even when the query yields no reader and the table is left empty.
  /// </summary>
  public bool FillRows() {
    DataRow dataRow;
    ColumnList2 columnList;
    RecordReader reader;
    string[] columnNames = new string[1];
    columnNames[0] = "'id'";
    GetTable().Rows.Clear();
    columnList = QueryRunner.SelectBuilder.Build(columnNames);
    reader = QueryRunner.Select(GetSession().GetDatabase().GetClient(), "uap_DataSetJson", columnList, null, null, 0, -1);
    if(reader != null) {
      // The do-while reads the current record before calling MoveNext, so a non-null reader must
      // already be positioned on its first record.
      do {
        dataRow = GetTable().NewRow();
        dataRow["Guid"] = Guid.NewGuid();
        dataRow["name"] = reader.GetField("name").AsString();
        dataRow["ColumnType"] = reader.GetField("type").AsInt32();

        GetTable().Rows.Add(dataRow);
      } while(reader.MoveNext());
    }
    return true;
  }
  /// <summary>
  /// Column names must match the keys FillRows writes into each row.
  /// </summary>
  private void CreateTable() {
    SetTable(new DataTable());
    GetTable().Columns.Add("Guid", typeof(Guid));
    GetTable().Columns.Add("name", typeof(string));
    GetTable().Columns.Add("ColumnType", typeof(int));
  }
}
