/*
 * Runs the data layer against throwaway contexts from TestSupport.NewContext: the DataStore file
 * lifecycle, DataImporter rebuilding records from a SQL source table, RecordSyncer writing
 * configuration rows, a raw client call, and the dialogs and main window on top of them. Table and
 * column names are produced by N from numeric ids, and source tables are created with plain SQL
 * through TestSupport.Sql before the code under test runs. Failures are checked through return
 * values and through error.log under the path of() gives.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Maps an id to its table or column name through StringTable.gn.
    /// </summary>
    private static string N(int id)
    {
        return StringTable.gn(id);
    }

    private static readonly string Records = N(-1172029960);

    [Fact]
    public void DataStoreSavesLoadsTouchesAndArchivesItsFile()
    {
        AppContext context = TestSupport.NewContext();
        DataStore store = new DataStore(context);
        DataRow header = store.GetDataSet().Tables[N(-1172029816)].Rows[0];
        Assert.Equal("title", header[N(-1172023346)]);
        Assert.Equal("server", header[N(-1172014077)]);
        Assert.True(store.IsUnique());
        Assert.False(store.HasActiveRecord());
        Assert.False(store.FileExists());
        Assert.True(Directory.Exists(context.oe()));

        DataRow record = store.GetDataSet().Tables[Records].NewRow();
        record[N(-1172030121)] = "record one";
        store.GetDataSet().Tables[Records].Rows.Add(record);
        Assert.True(store.SaveToFile());
        Assert.True(store.FileExists());

        // A second store on the same context reads the file back and finds exactly the one saved
        // record.
        DataStore loaded = new DataStore(context);
        Assert.True(loaded.LoadFromFile());
        Assert.Equal("record one", loaded.GetDataSet().Tables[Records].Rows.Cast<DataRow>().Single()[N(-1172030121)]);

        DateTime before = (DateTime)header[N(-1172023344)];
        // The 20 ms pause lets the clock move, so the date TouchAndSave writes is strictly later
        // than the first store's header date; a third store reloads it to prove it reached the
        // file.
        System.Threading.Thread.Sleep(20);
        Assert.True(loaded.TouchAndSave(true));
        DataStore touched = new DataStore(context);
        touched.LoadFromFile();
        Assert.True((DateTime)touched.GetDataSet().Tables[N(-1172029816)].Rows[0][N(-1172023344)] > before);

        string archive = N(-1172022810);
        // The archive is a fixed relative path, deleted first so its existence afterwards proves
        // this call made it; a second archive with no data file left still returns true.
        File.Delete(archive);
        Assert.True(touched.ArchiveAndDeleteFile());
        Assert.False(touched.FileExists());
        Assert.True(File.Exists(archive));
        File.Delete(archive);
        Assert.True(touched.ArchiveAndDeleteFile());

        // With the file gone a fresh load fails and writes its message to error.log.
        Assert.False(new DataStore(context).LoadFromFile());
        Assert.Contains(N(-1172023564), File.ReadAllText(context.of() + "error.log"));
    }

    /// <summary>
    /// Creates a nine-column source table, three integers then six texts, with rows whose first
    /// column is 1, 0 and 1 and whose next two hold 5, 6 and 7; the texts are 'five', 'six' or
    /// 'seven' then 'b' to 'f'. Extra settings pass straight to NewContext as key and value pairs.
    /// </summary>
    private static AppContext WithSourceTable(params string[] settings)
    {
        AppContext context = TestSupport.NewContext(settings);
        TestSupport.Sql(context, "CREATE TABLE " + N(-1172029986) + " (" + N(-1172030632) + " INTEGER, " + N(-1172030707) + " INTEGER, "
            + N(-1172030703) + " INTEGER, " + N(-1172030170) + " TEXT, " + N(-1172030152) + " TEXT, " + N(-1172030234) + " TEXT, "
            + N(-1172030265) + " TEXT, " + N(-1172030298) + " TEXT, " + N(-1172030279) + " TEXT)");
        foreach (string row in new[] { "1, 5, 5, 'five'", "0, 6, 6, 'six'", "1, 7, 7, 'seven'" })
        {
            TestSupport.Sql(context, "INSERT INTO " + N(-1172029986) + " VALUES (" + row + ", 'b', 'c', 'd', 'e', 'f')");
        }
        return context;
    }

    /// <summary>
    /// Imports into a new store with a licence built from the context's settings, checks Import's
    /// result against expected, and returns the rebuilt records.
    /// </summary>
    private static DataRow[] Import(AppContext context, bool expected)
    {
        DataStore store = new DataStore(context);
        Assert.Equal(expected, new DataImporter(context, new LicenseRecord(context.GetSettings()), store).Import());
        return store.GetDataSet().Tables[Records].Select();
    }

    [Fact]
    public void ImportRebuildsTheRecordsFromTheRowsMeetingItsCondition()
    {
        DataRow[] rows = Import(WithSourceTable(), true);
        // Only source rows whose first column is 1 survive, so 5 and 7 come back in order and 6 is
        // dropped; the second record carries 'seven', the last text 'f' and a false flag.
        Assert.Equal(new object[] { 5, 7 }, rows.Select(row => row[N(-1172030138)]).ToArray());
        Assert.Equal("seven", rows[1][N(-1172030121)]);
        Assert.Equal("f", rows[1][N(-1172030296)]);
        Assert.Equal(false, rows[1][N(-1172030075)]);
    }

    [Fact]
    public void ImportWithTheLicenceEnabledKeepsRowsOnlyWhenListedAndSyncedDiffer()
    {
        // Under the stand-in names the listed test always matches, so synced alone decides.
        Assert.Equal(2, Import(WithSourceTable("LicenseEnabled", "true", "LicenseSynced", "false"), true).Length);
        // With synced set true the import still succeeds but keeps no row.
        Assert.Empty(Import(WithSourceTable("LicenseEnabled", "true", "LicenseSynced", "true"), true));
    }

    [Fact]
    public void CancelledImportStopsAfterTheCurrentRow()
    {
        AppContext context = WithSourceTable();
        // The flag is set before Import starts, yet the first row, 5, is still written before the
        // import stops and reports false.
        context.SetCancelled(true);
        Assert.Single(Import(context, false));
    }

    [Fact]
    public void ImportFromTheMainWindowReplacesTheFileOnlyWhenItCompletes()
    {
        AppContext context = WithSourceTable();
        DataStore store = new DataStore(context);
        store.SaveToFile();
        // m_path is the store's private file path, read so the test can compare raw bytes.
        string path = (string)TestSupport.Field(store, "m_path");
        // Any message box the import opens is closed and its text recorded; importAndTell expects
        // exactly one per import.
        using (TestSupport.CloseMessageBoxes())
        using (MainForm main = new MainForm(context))
        {
            Func<string> importAndTell = () =>
            {
                TestSupport.Messages.Clear();
                main.Import();
                return TestSupport.Messages.Single();
            };
            byte[] saved = File.ReadAllBytes(path);
            context.SetCancelled(true);
            // A cancelled import reports Not done and the saved file stays byte for byte the same.
            Assert.StartsWith("Not done", importAndTell());
            Assert.Equal(saved, File.ReadAllBytes(path));

            context.SetCancelled(false);
            // A finished import replaces the file with the two qualifying records; saved is
            // re-read so later failures compare against this version.
            Assert.Equal("Done.", importAndTell());
            DataStore imported = new DataStore(context);
            imported.LoadFromFile();
            Assert.Equal(2, imported.GetDataSet().Tables[Records].Rows.Count);
            saved = File.ReadAllBytes(path);

            // A failing import closes its dialog and is logged.
            TestSupport.Sql(context, "DROP TABLE " + N(-1172029986));
            Assert.StartsWith("Not done", importAndTell());
            Assert.Equal(saved, File.ReadAllBytes(path));
            Assert.Contains("no such table", File.ReadAllText(context.of() + "error.log"));

            // Replacing the file with text that is not XML also makes the import fail, and the
            // file is not overwritten.
            File.WriteAllText(path, "not xml");
            Assert.StartsWith("Not done", importAndTell());
            Assert.Equal("not xml", File.ReadAllText(path));
        }
    }

    /// <summary>
    /// Builds an empty configuration table: an id column, flag columns defaulting to 0, 0 and 1,
    /// two texts and seventeen untyped columns; it creates the pn() and od() directories and, when
    /// template is true, writes a template file under od().
    /// </summary>
    private static AppContext WithConfigurationTable(bool template)
    {
        AppContext context = TestSupport.NewContext();
        string columns = N(-1172030707) + " INTEGER, " + N(-1172023039) + " INTEGER DEFAULT 0, " + N(-1172023009) + " INTEGER DEFAULT 0, "
            + N(-1172017692) + " INTEGER DEFAULT 1, " + N(-1172023063) + " TEXT, " + N(-1172023041) + " TEXT";
        foreach (int id in new[] { -1172022399, -1172022416, -1172022458, -1172022455, -1172022436, -1172022482, -1172022477, -1172022525,
            -1172022507, -1172022554, -1172022552, -1172022531, -1172022579, -1172022564, -1172022610, -1172022649, -1172022636 })
        {
            columns += ", " + N(id);
        }
        TestSupport.Sql(context, "CREATE TABLE " + N(-1172022978) + " (" + columns + ")");
        Directory.CreateDirectory(context.GetDatabase().pn());
        Directory.CreateDirectory(context.od());
        if (template)
        {
            File.WriteAllText(context.od() + N(-1172023212), "template");
        }
        return context;
    }

    private static DataTable ConfigurationRows(AppContext context)
    {
        // Reads every configuration row ordered by id, for position-based checks.
        return context.GetDatabase().GetClient().Fill("SELECT * FROM " + N(-1172022978) + " ORDER BY " + N(-1172030707));
    }

    [Fact]
    public void SyncInsertsTheNextIdCopiesTheTemplateAndWritesTheDefaults()
    {
        AppContext context = WithConfigurationTable(true);
        Assert.True(new RecordSyncer(context).Run(SyncStatus.New));
        DataRow row = ConfigurationRows(context).Rows.Cast<DataRow>().Single();
        // On an empty table the first id is 1, returned as long since the client reads INTEGER
        // columns as Int64; the template is copied under pn() and that file name is stored in the
        // row.
        Assert.Equal(1L, row[N(-1172030707)]);
        Assert.Equal(N(-1172022986), row[N(-1172023063)]);
        Assert.Equal(N(-1172022379), row[N(-1172022399)]);
        Assert.Equal(N(-1172023263), row[N(-1172022507)]);
        Assert.Equal("template", File.ReadAllText(context.GetDatabase().pn() + N(-1172023263)));

        // With the only id raised to 41, the next run inserts 42, so a new id is the largest
        // existing one plus one.
        TestSupport.Sql(context, "UPDATE " + N(-1172022978) + " SET " + N(-1172030707) + " = 41");
        Assert.True(new RecordSyncer(context).Run(SyncStatus.New));
        Assert.Equal(new object[] { 41L, 42L }, ConfigurationRows(context).Rows.Cast<DataRow>().Select(r => r[N(-1172030707)]).ToArray());
    }

    [Fact]
    public void SyncReusesAMatchingRecord()
    {
        AppContext context = WithConfigurationTable(true);
        // A row whose two flag columns are both 1 is reused: the table keeps a single row, id 7,
        // and that row gets the defaults.
        TestSupport.Sql(context, "INSERT INTO " + N(-1172022978) + " (" + N(-1172030707) + ", " + N(-1172023039) + ", " + N(-1172023009) + ") VALUES (7, 1, 1)");
        Assert.True(new RecordSyncer(context).Run(SyncStatus.New));
        DataRow row = ConfigurationRows(context).Rows.Cast<DataRow>().Single();
        Assert.Equal(7L, row[N(-1172030707)]);
        Assert.Equal(N(-1172022379), row[N(-1172022399)]);
    }

    [Fact]
    public void SyncWithoutTheTemplateLogsAndFails()
    {
        AppContext context = WithConfigurationTable(false);
        // Without the template the run fails and logs, but a row has still been inserted, its
        // default column left null.
        Assert.False(new RecordSyncer(context).Run(SyncStatus.New));
        Assert.Contains(N(-1172023266), File.ReadAllText(context.of() + "error.log"));
        Assert.Equal(DBNull.Value, ConfigurationRows(context).Rows[0][N(-1172022399)]);
    }

    [Fact]
    public void InsertIntoAMissingTableThrows()
    {
        AppContext context = TestSupport.NewContext();
        DataObject record = new DataObject();
        record.abd("id", FieldValue2.amq(1));
        // The client call gu is given a one-field record for a table that does not exist and must
        // throw; any exception type passes.
        Assert.ThrowsAny<Exception>(() => context.GetDatabase().GetClient().gu("missing", record));
    }

    [Fact]
    public void DataSetsAreReadWithTheirConditionAndShownInTheEntryDialog()
    {
        AppContext context = TestSupport.NewContext();
        // The data set is inserted straight into uap_DataSetJson so the dialog has something to
        // list.
        TestSupport.Sql(context, "INSERT INTO uap_DataSetJson (id, name, type) VALUES (1, 'first', 2)");
        QueryResultTable table = new QueryResultTable(context);
        EntryDialog shown = null;
        // The dialog is accepted as soon as it shows, so ShowEditDialog returns true.
        using (TestSupport.OnShown<EntryDialog>(dialog => { shown = dialog; ((Button)dialog.AcceptButton).PerformClick(); }))
        {
            Assert.True(table.ShowEditDialog());
        }
        Assert.NotNull(shown);
        // The condition 'id' is a text literal, which SQLite takes as false: no row comes back.
        Assert.Equal(0, table.GetTable().Rows.Count);
        Assert.Null(table.GetRow());
        // A second call lists the data sets anew: a row an earlier call listed is not kept.
        table.GetTable().Rows.Add(Guid.NewGuid(), "listed before", 2);
        using (TestSupport.OnShown<EntryDialog>(dialog => ((Button)dialog.CancelButton).PerformClick()))
        {
            // Cancelling returns false, and the result table is still emptied on this path.
            Assert.False(table.ShowEditDialog());
        }
        Assert.Equal(0, table.GetTable().Rows.Count);
    }

    [Fact]
    public void SettingsFormStoresItsValuesOnOkOnly()
    {
        AppContext context = TestSupport.NewContext();
        // Cancel runs first so its check sees the untouched values 500 and false before an OK pass
        // changes them.
        foreach (bool ok in new[] { false, true })
        {
            using (SettingsForm2 form = new SettingsForm2())
            {
                form.SetSettings(context.GetSettings());
                form.Show();
                ((NumericUpDown)TestSupport.Field(form, "numericUpDown1")).Value = 42;
                ((CheckBox)TestSupport.Field(form, "checkBox1")).Checked = true;
                ((ToolStripButton)TestSupport.Field(form, ok ? "toolStripButtonOk" : "toolStripButtonCancel")).PerformClick();
                Assert.Equal(ok ? DialogResult.OK : DialogResult.Cancel, form.DialogResult);
            }
            Assert.Equal(ok ? 42 : 500, context.GetSettings().apg());
            Assert.Equal(ok, context.GetSettings().aph());
        }
        // Save writes test.config, and a separate AppSettings over that same file reads 42, so the
        // value persisted.
        context.GetSettings().Save();
        Assert.Equal(42, new AppSettings(Path.Combine(TestSupport.Folder(context), "test.config")).apg());
    }

    [Fact]
    public void MessageDialogLinkCancelsTheJob()
    {
        AppContext context = TestSupport.NewContext();
        using (MessageDialog dialog = new MessageDialog(context))
        {
            LinkLabel link = (LinkLabel)TestSupport.Field(dialog, "linkLabel1");
            // Raising OnLinkClicked on the first link cancels the job on the context, and the flag
            // stays set after the dialog is disposed.
            TestSupport.Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
        }
        Assert.True(context.IsCancelled());
    }
}
