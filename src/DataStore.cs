/*
 * Keeps a three-table DataSet in memory and stores it as an XML file whose path is fixed at
 * construction. The constructor stores the context before Init, because Init reads settings,
 * database values and the path from it to seed the first table's single row. Loading and saving
 * use ReadXml and WriteXml. Failures to load, save or delete are logged through the context and
 * returned as false, not thrown. The query methods run DataTable.Select filters against the third
 * table, and TouchAndSave stamps the first table's row with the current time.
 */
using System;
using System.Data;
using System.IO;

/// <summary>
/// 収集データ情報インスタンスクラスです。
/// </summary>
internal sealed class DataStore
{
    /// <summary>
    /// Set only at the end of Init; every file method reads it.
    /// </summary>
    private string m_path;
    private AppContext m_context;
    private DataSet m_dataSet;

    /// <summary>
    /// Constructor
    /// </summary>
    public DataStore(AppContext context)
    {
        // The order matters: Init reads the context, so the context must be stored first.
        SetContext(context);
        Init();
    }

    /// <summary>
    /// 収集データ情報クラスを取得します。
    /// </summary>
    public AppContext GetContext()
    {
        return this.m_context;
    }

    /// <summary>
    /// 収集データ情報クラスを設定します。
    /// </summary>
    public void SetContext(AppContext context)
    {
        // Replacing the context later does not rebuild the DataSet or the path that Init derived
        // from the first context.
        this.m_context = context;
    }

    /// <summary>
    /// 収集データ情報テーブル本体を取得します。
    /// </summary>
    public DataSet GetDataSet()
    {
        return this.m_dataSet;
    }

    /// <summary>
    /// 収集データ情報テーブル本体を設定します。
    /// </summary>
    public void SetDataSet(DataSet dataSet)
    {
        // A replacement DataSet must contain tables under the same names, because TouchAndSave and
        // the query methods index them by name.
        this.m_dataSet = dataSet;
    }

    /// <summary>
    /// 収集データ情報保存ファイルが存在するかを論理値で取得します。
    /// </summary>
    /// <returns>True:存在／False:無し</returns>
    public bool FileExists()
    {
        return System.IO.File.Exists(this.m_path);
    }

    /// <summary>
    /// 最終適用日を更新します。
    /// </summary>
    public bool TouchAndSave(bool save)
    {
        bool flag = false;

        // Needs at least one row in this table. Init adds one, but LoadFromFile clears every table
        // before reading, so after a load the row must come from the file.
        DataRow ru = this.GetDataSet().Tables[StringTable.gn(-1172029816)].Rows[0];
        ru.BeginEdit();
        ru[StringTable.gn(-1172023344)] = System.DateTime.Now;
        // AcceptChanges ends the edit opened by BeginEdit and marks the row unchanged, which
        // commits the new time in memory even if nothing is saved.
        ru.AcceptChanges();

        if (save)
        {
            flag = this.SaveToFile();
        }
        else
        {
            flag = true;
        }

        return flag;
    }

    /// <summary>
    /// 収集データ情報を読み込んで取得します。
    /// 既存の内容はクリアします。
    /// </summary>
    public bool LoadFromFile()
    {
        // Because the tables are cleared first, a failed read leaves them empty rather than
        // holding the old rows. The column definitions stay.
        foreach (DataTable dataTable in this.GetDataSet().Tables)
        {
            dataTable.Clear();
        }

        bool result = false;
        try
        {
            this.GetDataSet().ReadXml(this.m_path);
            result = true;
        }
        catch (Exception ex)
        {
            this.GetContext().LogError(string.Format(StringTable.gn(-1172023564), this.m_path, ex.Message));
        }
        return result;
    }

    /// <summary>
    /// 収集データ情報を保存します。
    /// </summary>
    public bool SaveToFile()
    {
        bool result = false;

        try
        {
            // WriteSchema embeds the table definitions in the file next to the rows. Any existing
            // file is overwritten.
            this.GetDataSet().WriteXml(this.m_path, System.Data.XmlWriteMode.WriteSchema);
            result = true;
        }
        catch (Exception ex)
        {
            this.GetContext().LogError(string.Format(StringTable.gn(-1172023689), this.m_path, ex.Message));
        }

        return result;
    }

    /// <summary>
    /// ファイルを移動もしくは削除します。
    /// </summary>
    public bool ArchiveAndDeleteFile()
    {
        // A failure while building the archive name or copying is swallowed and deletion still
        // goes ahead, so the result reports only the delete.
        try
        {
            string format = StringTable.gn(-1172022810);
            string step = this.GetContext().oe();
            Guid guid = Guid.NewGuid();

            // A new Guid in the name gives each archived copy a different file name, so earlier
            // copies are kept.
            string text = string.Format(format, step, guid.ToString());

            System.IO.File.Copy(this.m_path, text, true);
        }
        catch
        {
        }

        bool result = false;
        try
        {
            // File.Delete does not throw for a file that does not exist, so a missing file still
            // returns true.
            System.IO.File.Delete(this.m_path);
            result = true;
        }
        catch (Exception ex)
        {
            this.GetContext().LogError(string.Format(StringTable.gn(-1172022797), this.m_path, ex.Message));
        }

        return result;
    }

    /// <summary>
    /// True when the third table is empty or when no row matches the filter formatted with 0 and 3.
    /// </summary>
    public bool IsUnique()
    {
        bool flag = true;
        if (this.GetDataSet().Tables[StringTable.gn(-1172029960)].Rows.Count < 1)
        {
            return flag;
        }

        DataTable dataTable = this.GetDataSet().Tables[StringTable.gn(-1172029960)];
        string format = StringTable.gn(-1172013757);
        int first = 0;
        int second = 3;

        DataRow[] array = dataTable.Select(string.Format(format, first.ToString(), second.ToString()));
        if (array.Length > 0)
        {
            flag = false;
        }

        return flag;
    }

    /// <summary>
    /// False for an empty table; otherwise true if at least one row matches the filter.
    /// </summary>
    public bool HasActiveRecord()
    {
        bool flag = false;
        if (this.GetDataSet().Tables[StringTable.gn(-1172029960)].Rows.Count < 1)
        {
            return flag;
        }

        DataRow[] array = this.GetDataSet().Tables[StringTable.gn(-1172029960)].Select(StringTable.gn(-1172017461));
        if (array.Length > 0)
        {
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// No empty-table check is needed: Select on an empty table returns an empty array, which gives
    /// false.
    /// </summary>
    public bool HasRecordWithCount()
    {
        bool flag = false;

        DataTable dataTable = this.GetDataSet().Tables[StringTable.gn(-1172029960)];
        string format = StringTable.gn(-1172026439);
        int count = 1;

        DataRow[] array = dataTable.Select(string.Format(format, count.ToString()));

        if (array.Length > 0)
        {
            flag = true;
        }

        return flag;
    }

    /// <summary>
    /// 収集データ情報テーブルを構築して格納します。
    /// </summary>
    private void Init()
    {
        // The three tables are built in order. The first has five columns and one row. The second
        // has one string column and one row holding an empty string. The third has seventeen
        // columns and no rows.
        this.SetDataSet(new DataSet(StringTable.gn(-1172022886)));
        DataTable dataTable = new DataTable(StringTable.gn(-1172029816));
        dataTable.Columns.Add(StringTable.gn(-1172013258), typeof(DateTime));
        dataTable.Columns.Add(StringTable.gn(-1172023344), typeof(DateTime));
        dataTable.Columns.Add(StringTable.gn(-1172023346), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172014077), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172022933), typeof(string));
        this.GetDataSet().Tables.Add(dataTable);

        DataRow dataRow = dataTable.NewRow();
        dataRow[StringTable.gn(-1172013258)] = System.DateTime.Now;
        // Copies the first column so both DateTime columns hold the same instant, not two separate
        // readings of Now.
        dataRow[StringTable.gn(-1172023344)] = dataRow[StringTable.gn(-1172013258)];
        dataRow[StringTable.gn(-1172023346)] = this.GetContext().GetSettings().jt();
        dataRow[StringTable.gn(-1172014077)] = this.GetContext().GetDatabase().pr();
        dataRow[StringTable.gn(-1172022933)] = this.GetContext().GetDatabase().ps();

        dataTable.Rows.Add(dataRow);

        dataTable = new DataTable(StringTable.gn(-1172013875));
        dataTable.Columns.Add(StringTable.gn(-1172040949), typeof(string));
        this.GetDataSet().Tables.Add(dataTable);

        dataRow = dataTable.NewRow();
        dataRow[StringTable.gn(-1172040949)] = string.Empty;

        dataTable.Rows.Add(dataRow);

        dataTable = new DataTable(StringTable.gn(-1172029960));
        dataTable.Columns.Add(StringTable.gn(-1172030643), typeof(Guid));
        dataTable.Columns.Add(StringTable.gn(-1172030047), typeof(int));
        dataTable.Columns.Add(StringTable.gn(-1172030030), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030075), typeof(bool));
        dataTable.Columns.Add(StringTable.gn(-1172030059), typeof(bool));
        dataTable.Columns.Add(StringTable.gn(-1172030104), typeof(bool));
        dataTable.Columns.Add(StringTable.gn(-1172030138), typeof(int));
        dataTable.Columns.Add(StringTable.gn(-1172030121), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030199), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030218), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030249), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030296), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030164), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030327), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030311), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030359), typeof(string));
        dataTable.Columns.Add(StringTable.gn(-1172030341), typeof(string));
        this.GetDataSet().Tables.Add(dataTable);

        // Set last, and never changed afterwards.
        this.m_path = this.GetContext().of() + StringTable.gn(-1172022920);
    }
}
