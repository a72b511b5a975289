/*
 * ClampedUShortTable returns the last sample for any index past the end of its array.
 * PaletteMap.Create reads c table records from the cursor. If any record carries the signature
 * tag, it removes the last such record from the array and keeps it apart. It then reuses the
 * font's own table cache when the font is a FontFile3, and otherwise gives the map a new empty
 * dictionary.
 */
using System.Collections.Generic;
using System;
using System.Collections.Concurrent;
internal sealed class ClampedUShortTable : FontNameRecord
{
internal readonly ushort[] samples;
public ClampedUShortTable(ushort[] a)
{
samples = a;
}
[System.Runtime.CompilerServices.IndexerName("apbk")]
public int this[int a]
{
get
{
// Only indexes that are too large are clamped; a negative index still throws.
if (a >= samples.Length)
{
return samples[samples.Length - 1];
}
return samples[a];
}
}
}
internal sealed partial class PaletteMap : WrappedStreamSource
{
internal readonly ArrayHeaderWriter config;
internal readonly TableData[] blocks;
internal readonly TableData sentinel;
internal readonly System.Collections.Generic.IDictionary<ulong, FontTable> cache;
internal static PaletteMap Create(FontBase a, uint b, ushort c, BinaryCursor n)
{
ArrayHeaderWriter header = ArrayHeaderWriter.ammw(b, c, n);
const uint signatureTag = 1146308935u;
int signatureIndex = -1;
TableData[] tables = new TableData[c];
for (int i = 0; i < tables.Length; i++)
{
TableData table = TableData.wel(n);
if (table.weh == signatureTag)
{
signatureIndex = i;
}
tables[i] = table;
}
TableData signature = default(TableData);
if (signatureIndex >= 0)
{
signature = tables[signatureIndex];
// Shifts the later records down one slot to close the gap before the array is shrunk by one.
for (int i = signatureIndex + 1; i < tables.Length; i++)
{
tables[i - 1] = tables[i];
}
System.Array.Resize<TableData>(ref tables, tables.Length - 1);
}
FontFile3 fontFile = a as FontFile3;
System.Collections.Generic.IDictionary<ulong, FontTable> tableCache;
if (fontFile == null)
{
tableCache = new System.Collections.Generic.Dictionary<ulong, FontTable>();
}
else
{
tableCache = fontFile.jqx;
}
return new PaletteMap(a, header, tables, signature, tableCache);
}
}
