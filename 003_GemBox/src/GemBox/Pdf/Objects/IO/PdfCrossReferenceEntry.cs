/*
 * Represents one cross-reference row as an immutable value made of three fields. These are an
 * entry type, a long that holds a byte offset or an object number depending on that type, and a
 * 16-bit generation number or index. UpdateFieldSizes widens a shared array of field byte widths
 * so every entry fits, and equality, hashing and the zero-padded text form are all derived from
 * the three fields.
 */
using System;

namespace GemBox.Pdf.Objects.IO;

internal struct PdfCrossReferenceEntry : IEquatable<PdfCrossReferenceEntry>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal const int MaxObjectNumber = 0x800000 - 1;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal const int MaxGenerationNumber = 65535;

    /// <summary>
    /// Largest offset that the ten-digit first field of a table row can hold.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal const long MaxTableByteOffset = 9999999999; // "0000000000 65535 n"

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfCrossReferenceEntryType entryType;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long byteOffsetOrObjectNumber;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly ushort generationNumberOrObjectIndex;

    internal PdfCrossReferenceEntry(PdfCrossReferenceEntryType entryType, long byteOffsetOrObjectNumber,
        int generationNumberOrObjectIndex)
    {
        this.entryType = entryType;
        this.byteOffsetOrObjectNumber = byteOffsetOrObjectNumber;
        this.generationNumberOrObjectIndex = (ushort) generationNumberOrObjectIndex;
    }

    public bool IsDefined => entryType != PdfCrossReferenceEntryType.Undefined;

    public PdfCrossReferenceEntryType EntryType => entryType;

    public long ByteOffsetOrObjectNumber => byteOffsetOrObjectNumber;

    public int GenerationNumberOrObjectIndex => generationNumberOrObjectIndex;

    /// <summary>
    /// Grows w, the byte widths of the three fields, together with the two running maxima that
    /// callers share across entries, so widths only ever increase. Each loop step adds one byte:
    /// with offset 300 and a maximum of 0, the maximum goes to 255 and then 65535, and w[1] ends at
    /// 2.
    /// </summary>
    internal void UpdateFieldSizes(int[] w, ref long maxByteOffsetOrObjectNumber, ref ushort maxGenerationNumberOrObjectIndex)
    {
        // Any non-Table entry needs an explicit one-byte type field; otherwise w[0] is left as it
        // is.
        if (entryType != PdfCrossReferenceEntryType.Table)
        {
            w[0] = 1;
        }

        while (byteOffsetOrObjectNumber > maxByteOffsetOrObjectNumber)
        {
            maxByteOffsetOrObjectNumber = (maxByteOffsetOrObjectNumber << 8) | 0xFF;

            w[1]++;
        }

        while (generationNumberOrObjectIndex > maxGenerationNumberOrObjectIndex)
        {
            maxGenerationNumberOrObjectIndex = (ushort) ((maxGenerationNumberOrObjectIndex << 8) | 0xFF);

            w[2]++;
        }
    }

    public bool Equals(PdfCrossReferenceEntry other) => entryType == other.entryType
        && byteOffsetOrObjectNumber == other.byteOffsetOrObjectNumber
        && generationNumberOrObjectIndex == other.generationNumberOrObjectIndex;

    public override bool Equals(object? obj) => obj is PdfCrossReferenceEntry other && Equals(other);

    public override int GetHashCode()
    {
        // Bits 0-1 take the entry type and bits 2-30 take the low 29 bits of the offset; e.g.
        // offset 100 contributes 400 above the type bits.
        var result = ((int) entryType & 0x3) | (int) ((byteOffsetOrObjectNumber & 0x1FFFFFFF) << 2);

        // A nonzero generation overwrites the top of the hash, and the smaller it is the fewer
        // high bits are cleared; e.g. generation 5 keeps the low 27 bits and ORs in 5 << 27.
        if (generationNumberOrObjectIndex > 0)
        {
            if (generationNumberOrObjectIndex <= 0xF)
            {
                result &= 0x07FFFFFF;
                result |= generationNumberOrObjectIndex << 27;
            }
            else if (generationNumberOrObjectIndex <= 0xFF)
            {
                result &= 0x007FFFFF;
                result |= generationNumberOrObjectIndex << 23;
            }
            else if (generationNumberOrObjectIndex <= 0xFFF)
            {
                result &= 0x0007FFFF;
                result |= generationNumberOrObjectIndex << 19;
            }
            else
            {
                result &= 0x00007FFF;
                result |= generationNumberOrObjectIndex << 15;
            }
        }

        return result;
    }

    /// <summary>
    /// E.g. offset 17, generation 0 and type Table give "0000000017 00000 Table".
    /// </summary>
    public override string ToString() => GemBox.Messages.Format("{0:0000000000} {1:00000} {2}", byteOffsetOrObjectNumber, generationNumberOrObjectIndex, entryType);

    public static bool operator ==(PdfCrossReferenceEntry first, PdfCrossReferenceEntry second) => first.Equals(second);

    public static bool operator !=(PdfCrossReferenceEntry first, PdfCrossReferenceEntry second) => !(first == second);
}
