/*
 * Models the two-byte zlib stream header and its optional 4-byte big-endian dictionary id. CMF
 * holds the compression method in its low 4 bits and the window info in the high 4. FLG holds the
 * check value in bits 0–4, the dictionary flag in bit 5 and the level in bits 6–7. The public
 * constructor builds a header from fields, TryRead parses one from a stream, and WriteTo writes
 * one back.
 */
using System.IO;

internal struct ZlibHeader
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte cmf;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte flg;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint dictionaryId;

    /// <summary>
    /// Takes the raw bytes as read and computes no check value; validating them is left to IsValid.
    /// </summary>
    private ZlibHeader(byte cmf, byte flg)
    {
        this.cmf = cmf;
        this.flg = flg;
        this.dictionaryId = 0u;
    }

    public ZlibHeader(int compressionMethod = 8, int windowInfo = 7, bool hasDictionary = false, int compressionLevel = 2, uint dictionaryId = 0u)
    {
        this.cmf = 0;
        this.flg = 0;
        this.dictionaryId = dictionaryId;
        this.SetCompressionMethod(compressionMethod);
        this.SetWindowInfo(windowInfo);
        this.SetHasDictionary(hasDictionary);
        this.SetCompressionLevel(compressionLevel);
        // The check field is chosen so that cmf*256 + flg is a multiple of 31. The defaults give
        // cmf 120 and flg 128; 30848 % 31 = 3, so the check is 28 and flg becomes 156, i.e. bytes
        // 0x78 0x9C. A remainder of 0 gives a check of 31, which also keeps the sum a multiple of
        // 31.
        this.SetFlagCheck(31 - ((this.cmf * 256) + this.flg) % 31);
    }

    public byte GetCmf() => this.cmf;
    public byte GetFlg() => this.flg;
    public readonly uint GetDictionaryId() => this.dictionaryId;
    public void SetDictionaryId(uint value) => this.dictionaryId = value;
    public int GetCompressionMethod() => this.cmf & 15;
    private void SetCompressionMethod(int value) => this.cmf = (byte)((this.cmf & 240) | (value & 15));
    public int GetWindowInfo() => (this.cmf & 240) >> 4;
    private void SetWindowInfo(int value) => this.cmf = (byte)((value << 4 & 240) | (this.cmf & 15));
    /// <summary>
    /// Window info 7 gives 1 &lt;&lt; 15 = 32768 bytes.
    /// </summary>
    public int GetWindowSize() => 1 << (this.GetWindowInfo() + 8);
    public int GetFlagCheck() => this.flg & 31;
    private void SetFlagCheck(int value) => this.flg = (byte)((this.flg & 224) | (value & 31));
    public bool HasDictionary() => (this.flg & 32) != 0;
    private void SetHasDictionary(bool value) => this.flg = (byte)((this.flg & 223) | (value ? 32 : 0));
    public int GetCompressionLevel() => (this.flg & 192) >> 6;
    /// <summary>
    /// Each setter masks its value to the field width and drops extra bits, e.g. a level of 5 is
    /// stored as 1.
    /// </summary>
    private void SetCompressionLevel(int value) => this.flg = (byte)((value << 6 & 192) | (this.flg & 63));

    /// <summary>
    /// A header is valid when the method is 8, the window info is at most 7, and cmf*256 + flg is
    /// divisible by 31.
    /// </summary>
    public bool IsValid() => !(this.GetCompressionMethod() != 8 || this.GetWindowInfo() > 7 || ((this.cmf * 256) + this.flg) % 31 != 0);

    /// <summary>
    /// readBytes counts consumed bytes even on failure, and usedBytes, if given, receives each raw
    /// byte and needs room for six. Returns false if the stream ends inside the header; IsValid is
    /// not called here.
    /// </summary>
    public static bool TryRead(Stream data, byte[] usedBytes, out ZlibHeader header, out int readBytes)
    {
        readBytes = 0;
        if (TryReadByte(data, usedBytes, ref readBytes, out byte cmf) && TryReadByte(data, usedBytes, ref readBytes, out byte flags))
        {
            header = new ZlibHeader(cmf, flags);
            if (header.HasDictionary())
            {
                if (TryReadByte(data, usedBytes, ref readBytes, out byte b24) && 
                    TryReadByte(data, usedBytes, ref readBytes, out byte b16) && 
                    TryReadByte(data, usedBytes, ref readBytes, out byte b8) && 
                    TryReadByte(data, usedBytes, ref readBytes, out byte b0))
                {
                    // The dictionary id bytes are big-endian, most significant first.
                    header.SetDictionaryId((((uint)b24) << 24) | (((uint)b16) << 16) | (((uint)b8) << 8) | ((uint)b0));
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        header = default;
        return false;
    }

    private static bool TryReadByte(Stream data, byte[] usedBytes, ref int readBytes, out byte output)
    {
        int i = data.ReadByte();
        if (i < 0) 
        {
            output = 0;
            return false;
        }

        output = unchecked((byte)i);
        if (usedBytes != null)
        {
            usedBytes[readBytes] = output;
        }

        readBytes++;
        return true;
    }

    public void WriteTo(Stream copyTo)
    {
        copyTo.WriteByte(this.cmf);
        copyTo.WriteByte(this.flg);
        
        if (this.HasDictionary())
        { 
            copyTo.WriteByte(unchecked((byte)(this.GetDictionaryId() >> 24)));
            copyTo.WriteByte(unchecked((byte)(this.GetDictionaryId() >> 16)));
            copyTo.WriteByte(unchecked((byte)(this.GetDictionaryId() >> 8)));
            copyTo.WriteByte(unchecked((byte)(this.GetDictionaryId())));
        }
    }
}
