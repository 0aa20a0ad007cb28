/*
 * Each method runs one request and reply: it gets a ValueSerializer from this.gu with a key from
 * StringTable.gn, writes its arguments, calls Transfer, then reads the reply fields. The reads
 * must follow the exact order and types the other side writes, because reading out of step
 * misaligns every later field. The two list methods read a count header first and then that many
 * items.
 */
using System;

public sealed class RemoteClient : ClientBase
{
    public ServerReply GetReply()
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036168), false);
        serializer.Transfer();
        // The reply byte is cast to ServerReply without a range check, so an unexpected byte
        // becomes an unnamed enum value.
        ServerReply result = (ServerReply)serializer.ReadByte();
        return result;
    }

    public string ReadStringFromPointer(IntPtr pointer)
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036194), false);
        // The pointer is sent at the width of the current process, eight bytes when 64-bit and
        // four otherwise, so the receiver must expect the matching size.
        if (Environment.Is64BitProcess)
        {
            serializer.Write(pointer.ToInt64());
        }
        else
        {
            serializer.Write(pointer.ToInt32());
        }
        serializer.Transfer();
        string result = serializer.ReadString();
        return result;
    }

    public string QueryText(string text)
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036244), false);
        serializer.Write(text);
        serializer.Transfer();
        string result = serializer.ReadString();
        return result;
    }

    public bool ExecuteCommand(string command)
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036284), false);
        serializer.Write(command);
        serializer.Transfer();
        bool result = serializer.ReadBool();
        return result;
    }

    public void Flush()
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036280), false);
        // Nothing is written before Transfer and nothing is read after it.
        serializer.Transfer();
    }

    public ResultSummary ReadSummary()
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036259), false);
        serializer.Transfer();
        // The fields are read as name, count, path, owner, label, matching the ResultSummary
        // constructor's parameter order.
        string name = serializer.ReadString();
        int count = serializer.ReadInt32();
        string path = serializer.ReadString();
        string owner = serializer.ReadString();
        string label = serializer.ReadString();
        ResultSummary result = new ResultSummary(name, count, path, owner, label);
        return result;
    }

    public ColumnList ReadItemList()
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036309), false);
        serializer.Transfer();
        uint uInt = serializer.ReadHeader();
        ColumnList list = new ColumnList();
        // Capacity is preset from the header count, cast from uint to int.
        list.Capacity = (int)uInt;

        for (uint num = 0u; num < uInt; num += 1u)
        {
            string p = serializer.ReadString();
            string p2 = serializer.ReadString();
            ColumnInfo p3 = new ColumnInfo(p, p2);
            list.Add(p3);
        }
        return list;
    }

    public RecordList ReadProfileList()
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036345), false);
        serializer.Transfer();
        uint uInt = serializer.ReadHeader();
        RecordList list = new RecordList();
        list.Capacity = (int)uInt;

        for (uint num = 0u; num < uInt; num += 1u)
        {
            // Records come from the same serializer one after another, so each must be read
            // completely before the next one starts.
            ProfileRecord p = this.gu(serializer);
            list.Add(p);
        }
        return list;
    }

    public ProfileRecord ReadProfile(string name)
    {
        ValueSerializer serializer = this.gu(StringTable.gn(-1172036334), false);
        serializer.Write(name);
        serializer.Transfer();
        return this.gu(serializer);
    }
}
