/*
 * Tests that run the main form's verification over an XML address file while a local HTTP stub
 * answers each lookup with canned JSON chosen by the SHA-1 of the address name. Each test writes
 * the file through Run, then checks the stub's request log, the stored query count, the context's
 * cancellation flag, the collected messages and the rows read back from the same file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class VerificationTests
{
    /// <summary>
    /// Canned replies keyed by the address name whose hash the request must carry; a name missing
    /// here gets no reply from Answer.
    /// </summary>
    private static readonly Dictionary<string, string> Answers = new Dictionary<string, string>
    {
        { "found", "{\"status\": {\"name\": \"Office\", \"stundex\": \"100-0001\", \"gname\": \"Chiyoda\", \"slname\": \"1-1\", \"sname\": \"Tower\", \"chname\": \"Marunouchi\"}}" },
        { "numbered", "{\"status\": {\"stunum\": \"060-0001\"}}" },
        { "gone", "{\"status\": {\"num\": \"0\"}}" },
        { "unknown", "{\"errorMessage\": \"NO_DATA\"}" },
        { "long", "{\"status\": {\"gname\": \"" + new string('a', 51) + "\"}}" },
        { "refused", "{\"errorMessage\": \"VERIFY_NG\"}" },
    };

    /// <summary>
    /// Lower-case hex of the UTF-8 bytes, two digits per byte, so 40 characters for SHA-1.
    /// </summary>
    private static string Sha1(string text)
    {
        using (SHA1 sha1 = SHA1.Create())
        {
            return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }

    /// <summary>
    /// Rebuilds the expected request path for every canned name and compares it with the target,
    /// returning null for any other path, such as the one for "no answer" in the failure test.
    /// </summary>
    private static string Answer(string target)
    {
        foreach (KeyValuePair<string, string> answer in Answers)
        {
            if (target == "/address?sha1=" + Sha1(answer.Key) + "&type=json")
            {
                return answer.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the verification form over an address file of these names, each with code "c".
    /// </summary>
    private static void Run(AppContext context, Action<VerificationForm> onShown, params string[] names)
    {
        // Only the name and code columns are written, so any other column seen by Results was
        // added by the run.
        DataTable table = new DataTable("address");
        table.Columns.Add("stname");
        table.Columns.Add("stcde");
        foreach (string name in names)
        {
            table.Rows.Add(name, "c");
        }
        DataSet dataSet = new DataSet();
        dataSet.Tables.Add(table);
        // The schema is written with the data so that reading the file back keeps the columns even
        // when no rows remain.
        dataSet.WriteXml(context.GetSettings().GetPath("AddressFile"), XmlWriteMode.WriteSchema);

        using (TestSupport.CloseMessageBoxes())
        using (TestSupport.OnShown(onShown))
        using (MainForm main = new MainForm(context))
        {
            // Verify returns after the run has finished, so callers can inspect the file and
            // context straight away.
            main.Verify();
        }
    }

    private static DataRow[] Results(AppContext context)
    {
        DataSet dataSet = new DataSet();
        dataSet.ReadXml(context.GetSettings().GetPath("AddressFile"));
        // Select with no filter returns every row in table order, so indexes match the order of
        // names given to Run.
        return dataSet.Tables[0].Select();
    }

    [Fact]
    public void EachAddressIsLookedUpOnceAndItsResultWrittenToTheFile()
    {
        using (TestSupport.HttpStub server = new TestSupport.HttpStub(Answer))
        {
            AppContext context = TestSupport.NewContext("LookupAddress", server.Address);
            // Six rows but five distinct names, so the repeated "found" must reuse the first
            // result rather than send a second request.
            Run(context, form => { }, "found", "gone", "unknown", "long", "found", "numbered");
            Assert.False(context.IsCancelled());
            Assert.Equal(5, server.Requests.Count);
            Assert.Equal(5, new DatabaseSetup(context).GetQueryCount());

            DataRow[] rows = Results(context);
            Assert.Equal(new[] { "ExistsInAres", "NotExistsInAres", "NotExistsInAres", "NotExistsInAres", "ExistsInAres", "ExistsInAres" }, rows.Select(r => (string)r["status"]));
            // Without stundex the postal code comes from stunum.
            Assert.Equal("0600001", rows[5]["postalcode"]);
            // Row 4 is the repeated "found", which still gets the full result.
            Assert.Equal("Office", rows[4]["name"]);
            Assert.Equal("1000001", rows[4]["postalcode"]);
            Assert.Equal("Chiyoda.1-1/Tower", rows[4]["address"]);
            Assert.Equal("Marunouchi", rows[4]["chomename"]);
            // Rows 1 and 3 both get NotExistsInAres, but for different reasons, so their messages
            // must differ.
            Assert.NotEqual(rows[1]["message"], rows[3]["message"]);
        }
    }

    [Fact]
    public void ARefusedHashOrAFailedRequestStopsTheRunAndIsLogged()
    {
        using (TestSupport.HttpStub server = new TestSupport.HttpStub(Answer))
        {
            foreach (string name in new[] { "refused", "no answer" })
            {
                AppContext context = TestSupport.NewContext("LookupAddress", server.Address);
                // The stopping name comes first, so "found" is never requested and each pass adds
                // one request to the shared stub, two in total.
                Run(context, form => { }, name, "found");
                Assert.True(context.IsCancelled());
                Assert.True(File.Exists(context.of() + "error.log"));
                // A missing status column shows that no results were written back.
                Assert.False(Results(context)[0].Table.Columns.Contains("status"));
            }
            Assert.Equal(2, server.Requests.Count);
        }
    }

    [Fact]
    public void TheSessionLimitStopsTheRun()
    {
        using (TestSupport.HttpStub server = new TestSupport.HttpStub(Answer))
        {
            // A limit of one lets the first request through, then stops the run with a single
            // message.
            AppContext context = TestSupport.NewContext("LookupAddress", server.Address, "QueryLimit", "1");
            TestSupport.Messages.Clear();
            Run(context, form => { }, "found", "gone", "unknown");
            Assert.True(context.IsCancelled());
            Assert.Single(server.Requests);
            Assert.Single(TestSupport.Messages);
        }
    }

    [Fact]
    public void AnExhaustedQuotaDropsRowsUnlessTheLicenceHasNoQuota()
    {
        using (TestSupport.HttpStub server = new TestSupport.HttpStub(Answer))
        {
            foreach (string licence in new[] { "1", "2" })
            {
                AppContext context = TestSupport.NewContext("LookupAddress", server.Address, "LicenseType", licence);
                // A zero limit with one query already counted leaves the quota used up before the
                // run starts.
                TestSupport.Sql(context, "UPDATE QueryQuota SET query_limit = 0, query_count = 1");
                TestSupport.Messages.Clear();
                Run(context, form => { }, "found", "gone");
                Assert.False(context.IsCancelled());
                // Rows the quota leaves unsent are dropped from the file.
                Assert.Equal(licence == "1" ? 0 : 2, Results(context).Length);
                Assert.Equal(licence == "1" ? 1 : 0, TestSupport.Messages.Count);
                Assert.Equal(1, new DatabaseSetup(context).GetQueryCount());
            }
            Assert.Equal(2, server.Requests.Count);
        }
    }

    [Fact]
    public void CancelStopsTheRun()
    {
        using (TestSupport.HttpStub server = new TestSupport.HttpStub(Answer))
        {
            AppContext context = TestSupport.NewContext("LookupAddress", server.Address);
            // The cancel click fires when the form is shown, so fewer than the three possible
            // requests reach the stub.
            Run(context, form => ((Button)TestSupport.Field(form, "cancelButton")).PerformClick(), "found", "gone", "unknown");
            Assert.True(context.IsCancelled());
            Assert.True(server.Requests.Count < 3);
        }
    }
}
