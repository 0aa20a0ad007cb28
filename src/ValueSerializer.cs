/*
 * Builds a binary request in a memory stream, hands it to the host's native memory call, then
 * reads the reply from a byte array. Each Write overload emits a two-byte type tag before the
 * value, while WriteRaw methods emit only the value, in machine byte order through BitConverter.
 * The constructor writes the request header and callers append values. Transfer must run before
 * any Read, since it fills data and sets readIndex. Read methods skip a tag without checking it,
 * and ReadRaw methods advance readIndex by each value's width.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

public sealed class ValueSerializer {
  /// <summary>
  /// Request buffer; its first four bytes are a length placeholder that Transfer overwrites.
  /// </summary>
  private readonly System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(1024);
  private readonly MemoryHost api;
  private readonly bool hasDebug;
  /// <summary>
  /// Shared by all instances and built by the first constructor call. Decimal values travel as text
  /// formatted and parsed with it, so 1.5m is sent as "1.5" with a dot separator.
  /// </summary>
  private static CultureInfo invariantCulture;
  private byte[] data;
  private uint readIndex;
  public ValueSerializer(MemoryHost api, byte[] rowVer, byte[] pwdHash, string sessionKey, bool hasDebug) {
    this.api       = api;
    this.hasDebug  = hasDebug;

    if(invariantCulture == null) {
      invariantCulture = new CultureInfo(System.Globalization.CultureInfo.InvariantCulture.Name);
      invariantCulture.NumberFormat.CurrencyDecimalDigits = 4;
      invariantCulture.NumberFormat.CurrencyDecimalSeparator = ".";
      invariantCulture.NumberFormat.CurrencyGroupSeparator = string.Empty;
      invariantCulture.NumberFormat.CurrencySymbol = string.Empty;
      invariantCulture.NumberFormat.NumberDecimalDigits = 4;
      invariantCulture.NumberFormat.NumberDecimalSeparator = ".";
      invariantCulture.NumberFormat.NumberGroupSeparator = string.Empty;
    }

    // These four zero bytes reserve room for the total length, which Transfer writes at offset 0
    // once the request is complete.
    memoryStream.WriteByte(0);
    memoryStream.WriteByte(0);
    memoryStream.WriteByte(0);
    memoryStream.WriteByte(0);

    // A missing row version or password hash is sent as 16 zero bytes, so the field is still
    // present. Each field is tag 14, a four-byte length, then the bytes.
    if(rowVer == null) {
      Write(new byte[16]);
    } else {
      Write(rowVer);
    }

    if(pwdHash == null) {
      Write(new byte[16]);
    } else {
      Write(pwdHash);
    }

    Write(sessionKey);
  }

  /// <summary>
  /// Returns the offset to read from, then moves readIndex past the section. For example, with
  /// readIndex 4, Advance(4) returns 4 and leaves readIndex at 8.
  /// </summary>
  public int Advance(uint sectionLength) {
    int index = (int)readIndex;
    readIndex += sectionLength;
    return index;
  }

  /// <summary>
  /// Each typed reader first skips the two-byte tag written by the matching Write overload. The tag
  /// is not checked, so reads must follow the exact order of values in the reply.
  /// </summary>
  public bool ReadBool() {
    Advance(2);
    return ReadBoolValue();
  }

  public byte ReadByte() {
    Advance(2);
    return ReadRawByte();
  }

  public ushort ReadUInt16() {
    Advance(2);
    return ReadRawUInt16();
  }

  public int ReadInt32() {
    Advance(2);
    return ReadRawInt32();
  }

  public long ReadInt64() {
    Advance(2);
    return ReadRawInt64();
  }

  public uint ReadUInt32() {
    Advance(2);
    return ReadRawUInt32();
  }

  public decimal ReadDecimal() {
    Advance(2);
    return ReadRawDecimal();
  }

  public string ReadString() {
    Advance(2);
    return ReadRawString();
  }

  public DateTime ReadDate() {
    Advance(2);
    return ReadRawDate();
  }

  public DateTime ReadTime() {
    Advance(2);
    return ReadRawTime();
  }

  public DateTime ReadDateTime() {
    Advance(2);
    return ReadRawDateTime();
  }

  public byte[] ReadBytes() {
    Advance(2);
    return ReadRawBytes();
  }

  public uint ReadHeader() {
    Advance(2);
    return ReadRawHeader();
  }

  /// <summary>
  /// Only 0xFF, the byte WriteRawBool writes for true, reads as true; any other byte reads as
  /// false.
  /// </summary>
  public bool ReadBoolValue() {
    return ReadRawByte() == 0xFF;
  }

  public byte ReadRawByte() {
    return data[Advance(1)];
  }

  public ushort ReadRawUInt16() {
    return BitConverter.ToUInt16(data, Advance(2));
  }

  public int ReadRawInt32() {
    return BitConverter.ToInt32(data, Advance(4));
  }

  public long ReadRawInt64() {
    return BitConverter.ToInt64(data, Advance(8));
  }

  public uint ReadRawUInt32() {
    return BitConverter.ToUInt32(data, Advance(4));
  }

  public decimal ReadRawDecimal() {
    string s = ReadRawString();
    return decimal.Parse(s, invariantCulture);
  }

  /// <summary>
  /// The length prefix counts UTF-16 bytes, not characters, so "ab" is stored as length 4 followed
  /// by four bytes. A zero length reads as empty, which is also how WriteRawString stores null.
  /// </summary>
  public string ReadRawString() {
    uint length = ReadRawUInt32();
    if(length == 0) { return string.Empty; }
    return Encoding.Unicode.GetString(data, Advance(length), (int)length);
  }

  /// <summary>
  /// Years before 1900 come back as default(DateTime) rather than being built into a date.
  /// </summary>
  public DateTime ReadRawDate() {
    int high = ReadRawUInt16();
    int middle = ReadRawByte();
    int low = ReadRawByte();
    if(high < 1900) { return default(DateTime); }
    return new DateTime(high, middle, low);
  }

  /// <summary>
  /// Only the clock part is stored, so the date part is fixed at 30 December 1899.
  /// </summary>
  public DateTime ReadRawTime() {
    int high = ReadRawByte();
    int middle = ReadRawByte();
    int low = ReadRawByte();
    int ms = ReadRawUInt16();
    return new DateTime(1899, 12, 30, high, middle, low, ms);
  }

  public DateTime ReadRawDateTime() {
    int dtYear = ReadRawUInt16();
    int dtMonth = ReadRawByte();
    int dtDay = ReadRawByte();
    int tmHour = ReadRawByte();
    int tmMinute = ReadRawByte();
    int tmSecond = ReadRawByte();
    int tmMillisecond = ReadRawUInt16();
    return new DateTime(dtYear, dtMonth, dtDay, tmHour, tmMinute, tmSecond, tmMillisecond);
  }

  public byte[] ReadRawBytes() {
    uint length = ReadRawUInt32();
    if(length == 0) { return new byte[0]; }
    byte[] result = new byte[length];
    Buffer.BlockCopy(data, Advance(length), result, 0, (int)length);
    return result;
  }

  public uint ReadRawHeader() {
    return ReadRawUInt32();
  }

  /// <summary>
  /// Tags 1 to 15 mark the value kind in this order: null, bool, byte, UInt16, int, Int64, uint,
  /// decimal (8 and 9), string, date, time, date-time, byte array and header.
  /// </summary>
  public void WriteNull() {
    WriteRawUInt16(1);
  }

  public void Write(bool value) {
    WriteRawUInt16(2);
    WriteRawBool(value);
  }

  public void Write(byte value) {
    WriteRawUInt16(3);
    WriteRawByte(value);
  }

  public void Write(UInt16 value) {
    WriteRawUInt16(4);
    WriteRawUInt16(value);
  }

  public void Write(int value) {
    WriteRawUInt16(5);
    WriteRawInt32(value);
  }

  public void Write(Int64 value) {
    WriteRawUInt16(6);
    WriteRawInt64(value);
  }

  public void Write(uint value) {
    WriteRawUInt16(7);
    WriteRawUInt32(value);
  }

  public void Write(decimal value) {
    WriteRawUInt16(8);
    WriteDecimalText(value);
  }

  /// <summary>
  /// Uses the same text encoding as Write(decimal) but carries tag 9 instead of 8.
  /// </summary>
  public void Write2(decimal value) {
    WriteRawUInt16(9);
    WriteDecimalText(value);
  }

  public void Write(string value) {
    WriteRawUInt16(10);
    WriteRawString(value);
  }

  public void Write(DateTime value) {
    WriteRawUInt16(11);
    WriteRawDate(value);
  }

  public void WriteTime(DateTime value) {
    WriteRawUInt16(12);
    WriteRawTime(value);
  }

  public void WriteDateTime(DateTime value) {
    WriteRawUInt16(13);
    WriteRawDateTime(value);
  }

  public void Write(byte[] value) {
    WriteRawUInt16(14);
    WriteRawBytes(value);
  }

  public void Write2(uint value) {
    WriteRawUInt16(15);
    WriteRawHeader(value);
  }

  public void WriteRawBool(bool value) {
    if(value) {
      WriteRawByte(0xFF);
    } else {
      WriteRawByte(0);
    }
  }

  public void WriteRawByte(byte value) {
    memoryStream.WriteByte(value);
  }

  public void WriteRawUInt16(UInt16 value) {
    memoryStream.Write(BitConverter.GetBytes(value), 0, 2);
  }

  public void WriteRawInt32(int value) {
    memoryStream.Write(BitConverter.GetBytes(value), 0, 4);
  }

  public void WriteRawInt64(Int64 value) {
    memoryStream.Write(BitConverter.GetBytes(value), 0, 8);
  }

  public void WriteRawUInt32(uint value) {
    memoryStream.Write(BitConverter.GetBytes(value), 0, 4);
  }

  public void WriteDecimalText(decimal value) {
    WriteRawString(value.ToString(invariantCulture));
  }

  /// <summary>
  /// Null and empty both become a zero length with no bytes after it.
  /// </summary>
  public void WriteRawString(string value) {
    if(string.IsNullOrEmpty(value)) {
      WriteRawUInt32(0);
      return;
    }
    byte[] bytes = Encoding.Unicode.GetBytes(value);
    WriteRawUInt32((uint)bytes.Length);
    memoryStream.Write(bytes, 0, bytes.Length);
  }

  public void WriteRawDate(DateTime value) {
    WriteRawUInt16((UInt16)value.Year);
    WriteRawByte((byte)value.Month);
    WriteRawByte((byte)value.Day);
  }

  /// <summary>
  /// Milliseconds take two bytes because they can reach 999.
  /// </summary>
  public void WriteRawTime(DateTime value) {
    WriteRawByte((byte)value.Hour);
    WriteRawByte((byte)value.Minute);
    WriteRawByte((byte)value.Second);
    WriteRawUInt16((UInt16)value.Millisecond);
  }

  public void WriteRawDateTime(DateTime value) {
    WriteRawDate(value);
    WriteRawTime(value);
  }

  public void WriteRawBytes(byte[] value) {
    WriteRawUInt32((uint)value.Length);
    memoryStream.Write(value, 0, value.Length);
  }

  public void WriteRawHeader(uint value) {
    WriteRawUInt32(value);
  }

  /// <summary>
  /// Finalizes the length prefix, copies the request into unmanaged memory and passes it to the
  /// host. It then copies the reply into data, frees the reply block, and reads the status code
  /// that follows the reply's size field.
  /// </summary>
  public void Transfer() {
    uint objectValue;

    try {
      // The length includes the four placeholder bytes, so the value written at offset 0 is the
      // full request size.
      uint length = (uint)memoryStream.Length;

      memoryStream.Seek(0, SeekOrigin.Begin);
      memoryStream.Write(BitConverter.GetBytes(length), 0, 4);
      IntPtr ptr = Marshal.AllocHGlobal((int)length);

      byte[] overload = memoryStream.ToArray();
      Marshal.Copy(overload, 0, ptr, (int)length);

      // The host returns a pointer to its reply. The reply's first four bytes hold its total size,
      // which sets how much is copied below.
      ptr = api.UpdateObjectLength(ptr);

      byte[] rownumberBytes = new byte[4];
      Marshal.Copy(ptr, rownumberBytes, 0, 4);
      uint size2   = BitConverter.ToUInt32(rownumberBytes, 0);
      data = new byte[size2];
      Marshal.Copy(ptr, data, 0, (int)size2);
      api.FreeDataMemory(ptr);

      // Skips the reply's size field so the next read gets the status code.
      readIndex = 4;

      objectValue = ReadRawUInt32();
    } catch {
      if(hasDebug) { return; }
      throw;
    }

    // A nonzero status is followed by a string naming the object. Outside debug mode, both go into
    // the thrown DataException.
    if(!hasDebug && objectValue != 0) {
      string objectNameString = ReadRawString();
      throw new DataException((ErrorCode)(int)objectValue, objectNameString);
    }
  }
}
