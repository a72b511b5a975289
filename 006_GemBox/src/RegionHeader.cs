/*
 * Reads, writes and edits a fixed 22-byte little-endian header. It holds a four-byte signature, a
 * format word, four signed 16-bit bounds, a DPI word, a four-byte zero value and a reserved word.
 * The bounds give width and height, and the DPI turns them into points. ComputeChecksum serializes
 * a copy and XORs its first ten 16-bit words. ReadFrom rejects input whose signature does not
 * match; WriteTo writes the fields back in the same order.
 */
using System;
using System.IO;

internal sealed class RegionHeader : IBinarySerializable
{
    private UInt16 grfhdrStruct;

    private UInt16 grfhdrFieldset;

    private Int16 aCurMemberHtx;

    private Int16 aCurMemberHty;

    private Int16 HashImport;

    private Int16 nImportSchemaCode;

    private UInt16 grfhdrImportKey;

    public RegionHeader()
    {
    }

    public UInt16 GetFormat()
    {
        return grfhdrFieldset;
    }

    public void SetFormat(UInt16 a)
    {
        grfhdrFieldset = a;
    }

    public Int16 GetLeft()
    {
        return aCurMemberHtx;
    }

    public void SetLeft(Int16 a)
    {
        aCurMemberHtx = a;
    }

    public Int16 GetTop()
    {
        return aCurMemberHty;
    }

    public void SetTop(Int16 a)
    {
        aCurMemberHty = a;
    }

    public Int16 GetRight()
    {
        return HashImport;
    }

    public void SetRight(Int16 a)
    {
        HashImport = a;
    }

    public Int16 GetBottom()
    {
        return nImportSchemaCode;
    }

    public void SetBottom(Int16 a)
    {
        nImportSchemaCode = a;
    }

    public UInt16 GetDpi()
    {
        // A stored DPI of zero reads as 96, so ToPointSize never divides by zero.
        if (grfhdrStruct != 0)
        {
            return grfhdrStruct;
        }

        return 96;
    }

    public void SetDpi(UInt16 a)
    {
        grfhdrStruct = a;
    }

    public UInt16 GetReserved()
    {
        return grfhdrImportKey;
    }

    public void SetReserved(UInt16 a)
    {
        grfhdrImportKey = a;
    }

    public Int32 GetWidth()
    {
        // Width is derived, not stored; left 100 and right 356 give 256.
        return GetRight() - GetLeft();
    }

    public void SetWidth(Int32 a)
    {
        // Keeps Left fixed and moves Right. The sum is cast to Int16, so values beyond its range
        // wrap.
        SetRight((Int16)(GetLeft() + a));
    }

    public Int32 GetHeight()
    {
        return GetBottom() - GetTop();
    }

    public void SetHeight(Int32 a)
    {
        SetBottom((Int16)(GetTop() + a));
    }

    public SizeD ToPointSize()
    {
        // Points per pixel at this DPI. At the default 96 the factor is 0.75, so a width of 960
        // becomes 720 points.
        var a = 72.0f / GetDpi();

        return new SizeD(GetWidth() * a, GetHeight() * a);
    }

    public RegionHeader Clone()
    {
        var a = new RegionHeader();

        a.SetFormat(GetFormat());
        a.SetLeft(GetLeft());
        a.SetTop(GetTop());
        a.SetRight(GetRight());
        a.SetBottom(GetBottom());
        // Goes through GetDpi, so a source with DPI zero produces a clone with DPI 96.
        a.SetDpi(GetDpi());
        a.SetReserved(GetReserved());

        return a;
    }

    public UInt16 ComputeChecksum()
    {
        UInt16 result = 0;

        using (var ms = new MemoryStream())
        {
            using (var bw = new BinaryWriter(ms))
            {
                var copy = Clone();
                // The reserved word is zeroed in the copy. It is the eleventh word, so it lies
                // outside the ten words XORed below in any case.
                copy.SetReserved(0);
                copy.WriteTo(bw);

                using (var br = new BinaryReader(new MemoryStream(ms.ToArray())))
                {
                    // Ten words cover bytes 0 to 19: the signature, format, bounds, DPI and the
                    // zero value.
                    for (Int32 i = 0; i < 0xa; ++i)
                    {
                        var val = br.ReadUInt16();
                        result ^= val;
                    }
                }
            }
        }

        return result;
    }

    public override string ToString()
    {
        return GetLabel();
    }

    public void ReadFrom(BinaryReader a)
    {
        var sig = a.ReadBytes(4);

        if (sig[0] != 0xD7 || sig[1] != 0xCD || sig[2] != 0xC6 || sig[3] != 0x9A)
        {
            throw new FontFormatException(ResourceStrings.GetString(-1865301004));
        }

        SetFormat(a.ReadUInt16());
        SetLeft(a.ReadInt16());
        SetTop(a.ReadInt16());
        SetRight(a.ReadInt16());
        SetBottom(a.ReadInt16());
        SetDpi(a.ReadUInt16());
        // The four-byte value between DPI and reserved is read and discarded; WriteTo always
        // writes zero there.
        a.ReadUInt32();
        SetReserved(a.ReadUInt16());
    }

    public void WriteTo(BinaryWriter a)
    {
        a.Write(new byte[] { 0xD7, 0xCD, 0xC6, 0x9A });
        a.Write(GetFormat());
        a.Write(GetLeft());
        a.Write(GetTop());
        a.Write(GetRight());
        a.Write(GetBottom());
        // Writes the raw field rather than GetDpi, so a zero DPI stays zero on disk.
        a.Write(grfhdrStruct);
        a.Write(0U);
        a.Write(GetReserved());
    }

    public String GetLabel()
    {
        var result = new System.Text.StringBuilder(ResourceStrings.GetString(-1865301030));

        result.AppendLine();
        result.AppendLine(ResourceStrings.GetString(-1865301449) + GetFormat().ToString());
        result.AppendLine(ResourceStrings.GetString(-1865301448) + GetLeft().ToString());
        result.AppendLine(ResourceStrings.GetString(-1865301461) + GetTop().ToString());
        result.AppendLine(ResourceStrings.GetString(-1865301473) + GetRight().ToString());
        result.AppendLine(ResourceStrings.GetString(-1865301503) + GetBottom().ToString());
        result.AppendLine(ResourceStrings.GetString(-1865301390) + GetDpi().ToString());
        result.AppendLine(ResourceStrings.GetString(-1865301403) + GetReserved().ToString());

        return result.ToString();
    }

    public void __nff746b11ce04fafd0e72961b(DrawContext a)
    {
    }
}
