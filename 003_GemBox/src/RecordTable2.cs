/*
 * Reads a table of 4-byte entries from the stream region between the inherited positions bziw and
 * bziv and exposes three fields per entry. The static constructor sets the shared Table3.bzir
 * value. The instance constructor loads every entry at once, so all stream access happens during
 * construction. GetWord returns the low 16 bits that BinaryHelper.bbsl reads at offset 0.
 * GetThirdByte and GetFourthByte return bytes 2 and 3 as values from 0 to 255, and ToString lists
 * the count and each entry's fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

#pragma warning disable

internal sealed class RecordTable2 : Table3
{
    private int entryCount;
    private List<byte[]> entries = new List<byte[]>(10);
    static RecordTable2()
    {
        Table3.bzir = 1668112752;
    }

    public RecordTable2(IByteStream stream, int offset) : base(stream, offset)
    {
        LoadEntries();
    }

    // Methods
    public int EntryCount()
    {
        return this.entryCount;
    }

    internal void LoadEntries()
    {
        // Integer division by the entry size: a 20-byte region gives 5.
        this.entryCount = ((bziv - bziw) / 4);
        this.bzit.SetPosition(this.bziw);

        // The stream is positioned at the region start first; each step then hands a new 4-byte
        // array to bzit.WriteBytes and keeps it.
        for (int position = this.bziw; (position < this.bziv); position = (position + 4))
        {
            byte[] entry = new byte[4];
            this.bzit.WriteBytes(entry, 0, 4);
            this.entries.Add(entry);
        }
    }

    public int GetWord(int index)
    {
        byte[] entry = this.entries[index];
        // The mask keeps only the low 16 bits of the value read at offset 0.
        return (BinaryHelper.bbsl(entry, 0) & 65535);
    }

    public short GetThirdByte(int index)
    {
        byte[] entry = this.entries[index];
        return (short)(entry[2] & 255);
    }

    public short GetFourthByte(int index)
    {
        byte[] entry = this.entries[index];
        return (short)(entry[3] & 255);
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535568037)).Append(StringTable.GetLabel(-535569822));
        builder.Append(StringTable.GetLabel(-535568057)).Append(System.Convert.ToString(this.entryCount));
        IEnumerator enumerator = this.entries.GetEnumerator();

        // Each entry adds the bziq text, then its three fields separated by labels.
        while (enumerator.MoveNext())
        {
            byte[] entry = (byte[])(enumerator.Current);
            builder.Append(bziq).Append(StringTable.GetLabel(-535569822));
            builder.Append(StringTable.GetLabel(-535568023)).Append(
                System.Convert.ToString(this.GetWord(entry))).Append(StringTable.GetLabel(-535621664));
            builder.Append(StringTable.GetLabel(-535568027)).Append(
                System.Convert.ToString(this.GetThirdByte(entry))).Append(StringTable.GetLabel(-535621664));
            builder.Append(StringTable.GetLabel(-535568238)).Append(
                System.Convert.ToString(this.GetFourthByte(entry)));
        }

        // Appends the closing bracket after the last entry.
        builder.Append(']');
        return builder.ToString();
    }

    private int GetWord(byte[] entry)
    {
        return (BinaryHelper.bbsl(entry, 0) & 65535);
    }

    private short GetThirdByte(byte[] entry)
    {
        return (short)(entry[2] & 255);
    }

    private short GetFourthByte(byte[] entry)
    {
        return (short)(entry[3] & 255);
    }
}
