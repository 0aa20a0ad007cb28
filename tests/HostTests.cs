/*
 * Calls each RemoteClient method on a client built without arguments and checks the values the
 * host it reaches holds: a summary, column and profile lists, one profile, a text query and
 * command replies. Two tests send non-ASCII text, one as a profile title and one as a native
 * pointer, so a lossy encoding between client and host would fail them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

public class HostTests
{
    [Fact]
    public void EachCallReturnsWhatTheHostHolds()
    {
        RemoteClient client = new RemoteClient();

        ResultSummary summary = client.ReadSummary();
        Assert.Equal("Demo host", summary.Name);
        Assert.Equal(3, summary.Count);
        Assert.True(File.Exists(summary.Path));
        Assert.Equal("operator", summary.Owner);
        Assert.Equal("demo", summary.Label);

        ColumnList items = client.ReadItemList();
        Assert.Equal(3, items.Count);
        Assert.Equal("int", items.FindColumn("port").Type);

        RecordList profiles = client.ReadProfileList();
        Assert.Equal(new[] { "Main", "Backup", "Lab" }, profiles.Select(p => p.Title));
        ProfileRecord backup = client.ReadProfile("Backup");
        Assert.Equal("backup.example", backup.Address);
        Assert.Equal("backup", backup.Login);
        Assert.Equal(2, (int)backup.Security);
        Assert.Equal("west", backup.Region);
        Assert.False(backup.Enabled);
        Assert.Equal("Kept for failover", backup.Comment);

        Assert.Equal("Main\nLab", client.QueryText("EAST"));
        // GetReply reflects the last call: Ok after a command that succeeds, Failed after one that
        // does not, and Ok again after Flush.
        Assert.True(client.ExecuteCommand("Main"));
        Assert.Equal(ServerReply.Ok, client.GetReply());
        Assert.False(client.ExecuteCommand("Backup"));
        Assert.Equal(ServerReply.Failed, client.GetReply());
        client.Flush();
        Assert.Equal(ServerReply.Ok, client.GetReply());
    }

    [Fact]
    public void AnUnknownProfileRaisesTheHostsMessage()
    {
        string title = "ünïcödé 文字列";
        DataException error = Assert.Throws<DataException>(() => new RemoteClient().ReadProfile(title));
        Assert.Equal(ErrorCode.NotFound, error.Code);
        Assert.EndsWith(" " + title, error.Message);
    }

    [Fact]
    public void APointerReachesTheHostUnchanged()
    {
        string text = "ünïcödé 文字列";
        // StringToHGlobalUni copies the text into unmanaged UTF-16 memory, which finally frees
        // whatever the call does.
        IntPtr pointer = Marshal.StringToHGlobalUni(text);
        try
        {
            Assert.Equal(text, new RemoteClient().ReadStringFromPointer(pointer));
        }
        finally
        {
            Marshal.FreeHGlobal(pointer);
        }
    }
}
