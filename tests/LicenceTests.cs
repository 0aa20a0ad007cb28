/*
 * Checks ValidationHelpers one rule at a time, usage counting with checksums, version tags, expiry
 * and the remote date file, then Program.PassesLicenceGate reading a key file. Message boxes are
 * closed by TestSupport.CloseMessageBoxes so the test does not wait on them, and the date-file
 * test points the process-wide default web proxy at a local HttpStub, restoring it afterwards.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

public class LicenceTests
{
    [Fact]
    public void UsageCounterCountsToTheLimitThenRefusesAKeyWithoutAValidChecksum()
    {
        string counter = Path.GetTempFileName();
        // Deleting the temp file makes the counter start from nothing; two empty-key calls under
        // limit 2 leave 2, and the refused third call leaves it unchanged.
        File.Delete(counter);
        Assert.True(ValidationHelpers.IncrementUsageCounter(string.Empty, counter, 2));
        Assert.True(ValidationHelpers.IncrementUsageCounter(string.Empty, counter, 2));
        Assert.Equal("2", File.ReadAllText(counter));
        using (TestSupport.CloseMessageBoxes())
        {
            Assert.False(ValidationHelpers.IncrementUsageCounter("abc/123", counter, 2));
        }
        Assert.Equal("2", File.ReadAllText(counter));
        Assert.False(ValidationHelpers.IsValidChecksum("abc"));
        Assert.False(ValidationHelpers.IsValidChecksum("/123"));
    }

    [Fact]
    public void VersionTagOfTheKeyMustMatchTheTextFile()
    {
        string key = "更新No:7 Ver.2.1/999";
        Assert.Equal("2.1", ValidationHelpers.ExtractVersionTag(key));
        // The tag after Ver. in the key, here 2.1, must equal the file's; a mismatch fails naming
        // [2.1], and a key with no tag passes any text.
        Assert.True(ValidationHelpers.VerifyFileHash(key, "Ver.2.1", out string message));
        Assert.Equal(string.Empty, message);
        Assert.False(ValidationHelpers.VerifyFileHash(key, "Ver.2.0", out message));
        Assert.Contains("[2.1]", message);
        Assert.True(ValidationHelpers.VerifyFileHash("no tag/1", "Ver.9", out message));
    }

    [Fact]
    public void ExpiryRefusesOnlyAfterTheDate()
    {
        DateTime now = DateTime.Now;
        Assert.True(ValidationHelpers.CheckExpiry(now.AddDays(1), now, out string message));
        Assert.False(ValidationHelpers.CheckExpiry(now.AddDays(-1), now, out message));
        Assert.NotEqual(string.Empty, message);
    }

    [Fact]
    public void DateFileRefusesAnUpdateDateStillToCome()
    {
        string served = "20991231";
        using (TestSupport.HttpStub proxy = new TestSupport.HttpStub(target => served == null ? null : "<aressh><bgue bbd=\"" + served + "\" /></aressh>"))
        {
            IWebProxy previous = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy(proxy.Address);
            try
            {
                Assert.False(ValidationHelpers.CheckDateFile(DateTime.Now, "tool", out string message));
                Assert.NotEqual(string.Empty, message);
                // Behind a proxy the request line carries the full URL, so only its ending is
                // checked; the tool name sits in the path.
                Assert.EndsWith("/download/tool/doc/address/admintxt.xml", proxy.Requests[0]);
                served = "20000101";
                Assert.True(ValidationHelpers.CheckDateFile(DateTime.Now, "tool", out message));
                // A null answer closes the connection unanswered, and the check still passes; one
                // request per call makes three.
                served = null;
                Assert.True(ValidationHelpers.CheckDateFile(DateTime.Now, "tool", out message));
                Assert.Equal(3, proxy.Requests.Count);
            }
            finally
            {
                WebRequest.DefaultWebProxy = previous;
            }
        }
    }

    [Fact]
    public void StartStopsWithTheExpiryMessageWhenTheKeyFileHasExpired()
    {
        AppContext context = TestSupport.NewContext();
        File.WriteAllLines(context.of() + "securitykey.txt", new[] { "key/1", "Ver.1.0", DateTime.Now.AddDays(-1).ToString("yyyyMMdd") });
        TestSupport.Messages.Clear();
        using (TestSupport.CloseMessageBoxes())
        {
            Assert.False(Program.PassesLicenceGate(context));
        }
        // The expected text is built with DateTime.MinValue, so the gate's message cannot depend
        // on the key file's date.
        ValidationHelpers.CheckExpiry(DateTime.MinValue, DateTime.Now, out string expiryMessage);
        Assert.Equal(new[] { expiryMessage }, TestSupport.Messages);
    }
}
