/*
 * Decodes a table of rows of small integers whose bit depth and signedness are set per channel by
 * one format byte each. The constructor reads everything at once: a 3-byte header holding the row
 * and channel counts, one format byte per channel, then every value stored in one or two bytes.
 * Each value is then masked or sign-extended to its bit depth. After that, the accessors serve the
 * decoded values from memory.
 */
using System;
using System.Text;
using GemBox.Pdf;

#pragma warning disable
sealed class PackedBitTable : ObjectHeader
{
    private int rowCount, channelCount;
    private short[] channelFormats;
    private int[][] values;

    public PackedBitTable(IByteStream root, int length) : base(root, length) => this.ReadData();

    static PackedBitTable()
    {
        ObjectHeader.DefaultMessageCode = 1885564018;
    }

    public int RowCount()
    {
        return this.rowCount;
    }

    public int ChannelCount()
    {
        return this.channelCount;
    }

    internal void ReadData()
    {
        byte[] eB = new byte[4];

        this.beyk.SetPosition(this.beyn);

        this.beyk.Write(eB, 0, 3);

        // The row count is the value akzx decodes at offset 0, cut to 16 bits; the channel count
        // is the third header byte, so it is at most 255.
        this.rowCount = BinaryRecordBase.akzx(eB, 0) & 0xffff;

        this.channelCount = eB[2] & 0xff;

        this.channelFormats = new short[this.channelCount];

        eB = new byte[this.channelCount];

        this.beyk.Write(eB, 0, this.channelCount);

        for (int i = 0; i < this.channelCount; i++)
        {
            // In each format byte, bit 7 marks a signed channel and the low seven bits hold the
            // bit depth minus one, as IsSigned and GetBitDepth read them.
            this.channelFormats[i] = (short)(eB[i] & 0xfff);
        }

        this.values = new int[this.rowCount * this.channelCount][];

        eB = new byte[2];

        for (int m = 0; m < this.rowCount; m++)
        {
            this.values[m] = new int[this.channelCount];

            for (int n = 0; n < this.channelCount; n++)
            {
                int value;
                int mask;

                int i = this.GetBitDepth(n);

                bool t = this.IsSigned(n);

                // Depths 1 to 8 read one byte and depths 9 to 16 read two; any larger depth
                // throws. For example, depth 12 gives 12/8 + 1 = 2 bytes.
                switch (this.GetByteCount(n))
                {
                    case 1:
                        this.beyk.Write(eB, 0, 1);
                        value = eB[0];
                        break;

                    case 2:
                        this.beyk.Write(eB, 0, 2);
                        value = BinaryRecordBase.akzx(eB, 0);
                        break;

                    default:
                        throw new CustomDataException(ResourceStrings.ResolveString(1898384629));
                }

                // For a signed channel, the top bit of the depth decides the result: if it is
                // clear, only the low i bits are kept; if it is set, every higher bit is filled
                // with ones. For example, depth 4 and byte 0x0E have bit 3 set, so the mask is -16
                // and the value is -16 | 14 = -2.
                if (t)
                {
                    if ((value & (1 << (i - 1))) == 0)
                    {
                        mask = (1 << i) - 1;
                        this.values[m][n] = mask & value;
                    }
                    else
                    {
                        mask = -1 << i;
                        this.values[m][n] = mask | value;
                    }
                }
                else
                {
                    // An unsigned channel keeps only the low i bits; for example, depth 4 and byte
                    // 0x1E give 14.
                    mask = (1 << i) - 1;
                    this.values[m][n] = mask & value;
                }
            }
        }
    }

    public bool IsSigned(int i)
    {
        return (this.channelFormats[i] & 128) == 128;
    }

    public bool IsUnsigned(int i)
    {
        return !this.IsSigned(i);
    }

    public short GetBitDepth(int i)
    {
        // Depth is the low seven bits plus one, so it ranges from 1 to 128.
        return (short)((channelFormats[i] & 127) + 1);
    }

    /// <summary>
    /// Takes the channel first and the row second, while storage is indexed by row first.
    /// </summary>
    public int GetValue(int n, int m)
    {
        return values[m][n];
    }

    public override string ToString()
    {
        // Writes the row count, the channel count, then each channel's depth with a signed or
        // unsigned marker; a separator goes between channels but not after the last.
        StringBuilder sb = new StringBuilder(ResourceStrings.ResolveString(1898384700)).Append(ResourceStrings.ResolveString(1898384687)).Append(System.Convert.ToString(rowCount)).Append(ResourceStrings.ResolveString(1898384728)).Append(System.Convert.ToString(channelCount)).Append(ResourceStrings.ResolveString(1898384715));

        for (int i = 0; i < this.channelCount; i++)
        {
            sb.Append(this.GetBitDepth(i))
              .Append(this.IsSigned(i) ? ResourceStrings.ResolveString(1898417265) : ResourceStrings.ResolveString(1898417249))
              .Append(i < channelCount - 1 ? ResourceStrings.ResolveString(1898437567) : string.Empty);
        }

        return sb.Append(ResourceStrings.ResolveString(1898384746)).ToString();
    }

    /// <summary>
    /// Rounds the bit depth up to whole bytes; for example, 8 bits give 1 and 9 bits give 2.
    /// </summary>
    private int GetByteCount(int i)
    {
        int bits = GetBitDepth(i);

        return bits / 8 + (bits % 8 != 0 ? 1 : 0);
    }
}
