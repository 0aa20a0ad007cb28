// Stand-in for the host program that answers RemoteClient's requests; it serves the data in host_data.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Takes a request buffer as ValueSerializer writes it (length, tagged row version, password hash,
/// session key, command, arguments), frees it, and returns a reply buffer as ValueSerializer reads
/// it (length, status, tagged values; a non-zero status is followed by a message).
/// </summary>
public sealed class MemoryHost
{
    private readonly string dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host_data.txt");
    private readonly List<string[]> items = new List<string[]>();
    private readonly List<string[]> profiles = new List<string[]>();
    private string[] summary = new string[0];
    private ServerReply lastReply = ServerReply.Ok;
    private string errorMessage;

    public MemoryHost()
    {
        foreach (string line in File.ReadAllLines(dataPath))
        {
            string[] fields = line.Split('\t');
            if (fields[0] == "summary") { summary = fields; }
            if (fields[0] == "item") { items.Add(fields); }
            if (fields[0] == "profile") { profiles.Add(fields); }
        }
    }

    public IntPtr UpdateObjectLength(IntPtr request)
    {
        int length = Marshal.ReadInt32(request);
        byte[] data = new byte[length];
        Marshal.Copy(request, data, 0, length);
        Marshal.FreeHGlobal(request);

        int index = 4;
        ReadValue(data, ref index);
        ReadValue(data, ref index);
        ReadValue(data, ref index);
        string command = (string)ReadValue(data, ref index);
        List<object> arguments = new List<object>();
        while (index < length)
        {
            arguments.Add(ReadValue(data, ref index));
        }

        MemoryStream reply = new MemoryStream();
        Put(reply, BitConverter.GetBytes(0));
        Put(reply, BitConverter.GetBytes(0));
        uint status = Answer(command, arguments, reply);
        if (status != 0)
        {
            reply.SetLength(8);
            reply.Position = 8;
            PutRawString(reply, errorMessage);
        }
        byte[] bytes = reply.ToArray();
        Array.Copy(BitConverter.GetBytes(bytes.Length), 0, bytes, 0, 4);
        Array.Copy(BitConverter.GetBytes(status), 0, bytes, 4, 4);
        IntPtr result = Marshal.AllocHGlobal(bytes.Length);
        Marshal.Copy(bytes, 0, result, bytes.Length);
        return result;
    }

    public void FreeDataMemory(IntPtr reply)
    {
        Marshal.FreeHGlobal(reply);
    }

    /// <summary>
    /// Writes the answer to one command; a non-zero result leaves its message in errorMessage.
    /// </summary>
    private uint Answer(string command, List<object> arguments, MemoryStream reply)
    {
        if (command == StringTable.gn(-1172036168))
        {
            PutTag(reply, 3);
            reply.WriteByte((byte)lastReply);
        }
        else if (command == StringTable.gn(-1172036194))
        {
            IntPtr pointer = arguments[0] is long wide ? new IntPtr(wide) : new IntPtr((int)arguments[0]);
            PutString(reply, Marshal.PtrToStringUni(pointer));
        }
        else if (command == StringTable.gn(-1172036244))
        {
            List<string> titles = new List<string>();
            foreach (string[] profile in profiles)
            {
                if (string.Join("\t", profile, 1, profile.Length - 1).IndexOf((string)arguments[0], StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    titles.Add(profile[1]);
                }
            }
            PutString(reply, string.Join("\n", titles));
        }
        else if (command == StringTable.gn(-1172036284))
        {
            string[] profile = FindProfile((string)arguments[0]);
            bool done = profile != null && profile[6] == "true";
            lastReply = done ? ServerReply.Ok : ServerReply.Failed;
            PutTag(reply, 2);
            reply.WriteByte(done ? (byte)0xFF : (byte)0);
        }
        else if (command == StringTable.gn(-1172036280))
        {
            lastReply = ServerReply.Ok;
        }
        else if (command == StringTable.gn(-1172036259))
        {
            PutString(reply, summary[1]);
            PutTag(reply, 5);
            Put(reply, BitConverter.GetBytes(profiles.Count));
            PutString(reply, dataPath);
            PutString(reply, summary[2]);
            PutString(reply, summary[3]);
        }
        else if (command == StringTable.gn(-1172036309))
        {
            PutHeader(reply, items.Count);
            foreach (string[] item in items)
            {
                PutString(reply, item[1]);
                PutString(reply, item[2]);
            }
        }
        else if (command == StringTable.gn(-1172036345))
        {
            PutHeader(reply, profiles.Count);
            foreach (string[] profile in profiles)
            {
                PutProfile(reply, profile);
            }
        }
        else if (command == StringTable.gn(-1172036334))
        {
            string[] profile = FindProfile((string)arguments[0]);
            if (profile == null)
            {
                errorMessage = "No profile titled " + arguments[0];
                return (uint)ErrorCode.NotFound;
            }
            PutProfile(reply, profile);
        }
        else
        {
            errorMessage = "Unknown command " + command;
            return (uint)ErrorCode.UnknownCommand;
        }
        return 0;
    }

    private string[] FindProfile(string title)
    {
        return profiles.Find(profile => profile[1] == title);
    }

    private static object ReadValue(byte[] data, ref int index)
    {
        ushort tag = BitConverter.ToUInt16(data, index);
        index += 2;
        switch (tag)
        {
            case 5:
                index += 4;
                return BitConverter.ToInt32(data, index - 4);
            case 6:
                index += 8;
                return BitConverter.ToInt64(data, index - 8);
            case 10:
            case 14:
                int length = BitConverter.ToInt32(data, index);
                index += 4 + length;
                if (tag == 14) { return null; }
                return Encoding.Unicode.GetString(data, index - length, length);
            default:
                throw new InvalidDataException("Unexpected tag " + tag);
        }
    }

    private static void PutProfile(MemoryStream reply, string[] profile)
    {
        PutString(reply, profile[1]);
        PutString(reply, profile[2]);
        PutString(reply, profile[3]);
        PutTag(reply, 5);
        Put(reply, BitConverter.GetBytes(int.Parse(profile[4])));
        PutString(reply, profile[5]);
        PutTag(reply, 2);
        reply.WriteByte(profile[6] == "true" ? (byte)0xFF : (byte)0);
        PutString(reply, profile[7]);
    }

    private static void PutHeader(MemoryStream reply, int count)
    {
        PutTag(reply, 15);
        Put(reply, BitConverter.GetBytes((uint)count));
    }

    private static void PutString(MemoryStream reply, string value)
    {
        PutTag(reply, 10);
        PutRawString(reply, value);
    }

    private static void PutRawString(MemoryStream reply, string value)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(value ?? string.Empty);
        Put(reply, BitConverter.GetBytes(bytes.Length));
        Put(reply, bytes);
    }

    private static void PutTag(MemoryStream reply, ushort tag)
    {
        Put(reply, BitConverter.GetBytes(tag));
    }

    private static void Put(MemoryStream reply, byte[] bytes)
    {
        reply.Write(bytes, 0, bytes.Length);
    }
}
