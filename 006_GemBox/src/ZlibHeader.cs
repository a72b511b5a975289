/*
 * Reads, builds, checks and writes the two-byte RFC 1950 zlib header plus its optional four-byte
 * dictionary id. CMF holds the method in its low four bits and CINFO in its high four; FLG holds
 * FCHECK in bits 0-4, FDICT in bit 5 and FLEVEL in bits 6-7. The public constructor builds a
 * header for writing, TryRead recovers one from a stream, and IsValid checks either.
 */
using System.Diagnostics;
using System.IO;

internal struct ZlibHeader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    byte cmf;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    byte flg;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    uint dictionaryId;

    private ZlibHeader(byte cmf, byte flg)
    {
        // Bytes read from a stream are kept as they are, with no FCHECK recomputed, so IsValid
        // tests the stream's own check bits.
        this.cmf = cmf;
        this.flg = flg;
        this.SetDictionaryId(0);
    }

    public ZlibHeader(int compressionMethod = 8, int compressionInfo = 7, bool dictionary = false, int compressionLevel = 2, uint checksum = 0)
    {
        this.cmf = 0;
        this.flg = 0;
        this.SetDictionaryId(checksum);
        this.SetCompressionMethod(compressionMethod);
        this.SetCompressionInfo(compressionInfo);
        this.SetHasDictionary(dictionary);
        // FCHECK is set last because it depends on every other bit of CMF and FLG; changing a
        // field after this would break the multiple-of-31 rule.
        this.SetCompressionLevel(compressionLevel);
        // FCHECK makes CMF*256+FLG a multiple of 31. For example, 0x78*256+0x80 = 30848, and 30848
        // mod 31 = 3, so FCHECK = 28 and FLG = 0x9C. When the sum is already a multiple, FCHECK is 0.
        this.SetFcheck((31 - (this.cmf * 256 + this.flg) % 31) % 31);
    }

    public byte GetCmf()
    {
        return this.cmf;
    }

    public byte GetFlg()
    {
        return this.flg;
    }

    public readonly uint GetDictionaryId()
    {
        return this.dictionaryId;
    }

    public void SetDictionaryId(uint value)
    {
        this.dictionaryId = value;
    }

    public int GetCompressionMethod()
    {
        return this.cmf & 15;
    }

    void SetCompressionMethod(int method)
    {
        this.cmf = (byte)((this.cmf & 240) | (method & 15));
    }

    public int GetCompressionInfo()
    {
        return (this.cmf >> 4) & 15;
    }

    void SetCompressionInfo(int windowSize)
    {
        this.cmf = (byte)((windowSize << 4) & 240 | (this.cmf & 15));
    }

    public int GetWindowSize()
    {
        // CINFO 7 gives 1 << 15 = 32768 bytes, the largest window IsValid accepts.
        return 1 << ((this.cmf >> 4) + 8);
    }

    public int GetFcheck()
    {
        return this.flg & 31;
    }

    void SetFcheck(int flag)
    {
        this.flg = (byte)((this.flg & 224) | (flag & 31));
    }

    public bool HasDictionary()
    {
        return (this.flg & 32) != 0;
    }

    void SetHasDictionary(bool dictionary)
    {
        this.flg = (byte)((this.flg & 223) | (dictionary ? 32 : 0));
    }

    public int GetCompressionLevel()
    {
        return (this.flg >> 6) & 3;
    }

    void SetCompressionLevel(int level)
    {
        this.flg = (byte)((level << 6) & 192 | (this.flg & 63));
    }

    public bool IsValid()
    {
        // FDICT and FLEVEL are not checked; only method 8, CINFO up to 7 and the check sum decide.
        if (this.GetCompressionMethod() != 8)
            return false;

        if (this.GetCompressionInfo() > 7)
            return false;

        if ((this.cmf * 256 + this.flg) % 31 != 0)
            return false;

        return true;
    }

    public static bool TryRead(Stream stream, byte[] buffer, out ZlibHeader zlibHeader, out int bufferIndex)
    {
        // bufferIndex ends as the number of bytes consumed: 2, 6 with a dictionary, or fewer at
        // end of stream; a non-null buffer must hold 6 bytes and receives a copy of each byte.
        bufferIndex = 0;

        if (TryReadByte(stream, buffer, ref bufferIndex, out var cmf) && TryReadByte(stream, buffer, ref bufferIndex, out var flg))
        {
            // The header is not validated here, so callers use IsValid; if the dictionary id is
            // cut short, the method returns false with zlibHeader still holding CMF and FLG.
            zlibHeader = new ZlibHeader(cmf, flg);

            // The four DICTID bytes are big-endian, the first read being the most significant.
            if (zlibHeader.HasDictionary())
            {
                // read 4 DICTID bytes
                if (TryReadByte(stream, buffer, ref bufferIndex, out var dictID1) && TryReadByte(stream, buffer, ref bufferIndex, out var dictID2) && TryReadByte(stream, buffer, ref bufferIndex, out var dictID3) && TryReadByte(stream, buffer, ref bufferIndex, out var dictID4))
                    zlibHeader.SetDictionaryId((uint)((dictID1) << 24 | (dictID2) << 16 | (dictID3) << 8 | (dictID4)));
                else
                    return false;
            }

            return true;
        }

        zlibHeader = default(ZlibHeader);

        return false;
    }

    static bool TryReadByte(Stream stream, byte[] buffer, ref int bufferIndex, out byte b)
    {
        var value = stream.ReadByte();
        if (value < 0)
        {
            b = 0;
            return false;
        }

        b = (byte)value;
        // A null buffer skips the copy but bufferIndex still advances.
        if (buffer != null)
            buffer[bufferIndex] = b;
        
        bufferIndex++;
        return true;
    }

    public void Write(Stream stream)
    {
        stream.WriteByte(this.cmf);
        stream.WriteByte(this.flg);
        // DICTID is written only when FDICT is set, big-endian to match TryRead.
        if (this.HasDictionary())
        {
            stream.WriteByte((byte)(this.GetDictionaryId() >> 24));
            stream.WriteByte((byte)(this.GetDictionaryId() >> 16));
            stream.WriteByte((byte)(this.GetDictionaryId() >> 8));
            stream.WriteByte((byte)(this.GetDictionaryId()));
        }
    }
}
