/*
 * The constructor reads 4-byte records from a ByteReader, between the ahis and ahir positions of
 * ChunkHeader. Each record is exposed as a 16-bit word from bytes 0 and 1 plus the single bytes 2
 * and 3, and ToString lists them as s, platform and encoding.
 */
using System;
using System.Collections.Generic;

internal sealed class RecordTable : ChunkHeader
{
public RecordTable(ByteReader reader, int offset) : base(reader, offset)
{
ReadRecords();
}
static RecordTable() => ahin = 0x63_6D_61_70;
private int entryCount;
private List<byte[]> records = new List<byte[]>(10);
public int GetRecordCount() => entryCount;
internal void ReadRecords() {
// Integer division drops a partial record. With ahis 100 and ahir 110, entryCount is 2 and the
// loop reads at 100 and 104, then stops because 108 + 4 > 110.
entryCount = (ahir - ahis) / 4;
ahip.__na20ec9a4afe89a2037fefe2e(ahis);
for (int i = ahis; i + 4 <= ahir; i += 4) {
byte[] record = new byte[4];
ahip.__n9c25fa115fde987ed9a59cc7(record, 0, 4);
records.Add(record);
}
}
/// <summary>
/// Masking with 0xFFFF gives the unsigned value, so a short of -1 reads as 65535.
/// </summary>
public int GetWordAt(int n) => BoxBase.ReadInt16(records[n], 0) & 0xFF_FF;
public short GetPrimaryByteAt(int n) => (short)(records[n][2] & 0xFF);
public short GetSecondaryByteAt(int n) => (short)(records[n][3] & 0xFF);
public override string ToString() {
System.Text.StringBuilder sb = new System.Text.StringBuilder("cmap").Append(" ");
sb.Append("entryNum=").Append(Convert.ToString(entryCount));
foreach (byte[] record in records) {
sb.Append(ahim).Append(" ").Append("s=").Append(Convert.ToString(GetWordAt(record))).Append("; ");
sb.Append("platform=").Append(Convert.ToString(GetPrimaryByteAt(record))).Append("; ");
sb.Append("encoding=").Append(Convert.ToString(GetSecondaryByteAt(record)));
}
sb.Append(']');
return sb.ToString();
}
private int GetWordAt(byte[] record) => BoxBase.ReadInt16(record, 0) & 0xFF_FF;
private short GetPrimaryByteAt(byte[] record) => (short)(record[2] & 0xFF);
private short GetSecondaryByteAt(byte[] record) => (short)(record[3] & 0xFF);
}
