/*
 * Describes one section of a stream by offset, size field, section type and full length, and
 * GetRange turns these into the byte range of the section's payload.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

internal readonly struct StreamSection
{
    public StreamSection(long offset, int variant, BoxType section, long length)
    {
        this.offset = offset;
        this.variant = variant;
        this.section = section;
        this.length = length;
    }

    public long GetOffset()
    {
        return this.offset;
    }

    public int GetVariant()
    {
        return this.variant;
    }

    public BoxType GetSection()
    {
        return this.section;
    }

    public long GetLength()
    {
        return this.length;
    }

    /// <summary>
    /// The variant acts as a box size field. A value of 0 means the payload runs to the end of the
    /// stream after an 8-byte header. A value of 1 means a 16-byte header, with the size taken from
    /// length. Any other value is the total size, including an 8-byte header. Example, base 0 and
    /// offset 100: variant 40 gives start 108 and count 32, and variant 1 with length 1000 gives
    /// start 116 and count 984.
    /// </summary>
    public void GetRange(long baseOffset, Stream stream, out long start, out long count)
    {
        switch (this.GetVariant())
        {
            case 0:
                start = baseOffset + this.GetOffset() + 8L;
                count = stream.Length - start;
                return;
            case 1:
                start = baseOffset + this.GetOffset() + 16L;
                count = this.GetLength() - 16L;
                return;
            default:
                start = baseOffset + this.GetOffset() + 8L;
                count = this.GetVariant() - 8;
                return;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long offset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int variant;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BoxType section;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long length;

    public override string ToString()
    {
        // The variant suffix is appended only when the variant is positive.
        string result = this.GetSection().ToString() + ResourceStrings.ResolveString(1898360664) + EnumHelpers.GetDescription(this.GetSection()) + ResourceStrings.ResolveString(1898437031);
        if (this.GetVariant() > 0)
        {
            result += ResourceStrings.ResolveString(1898293558) + this.GetVariant().ToString(CultureInfo.InvariantCulture);
        }
        return result;
    }
}
