/*
 * Parses a record holding two integers and a count, followed by that many 16-bit entries, and
 * offers conversions between such 16-bit values and doubles.
 */
using System;
using System.Text;
using Syst7=System.Environment;
using Syst9=System.Math;

internal sealed class Curve : FormatRecord
{
    public int firstValue;
    public int secondValue;
    public int valueCount;

    public int[] values;

    protected internal Curve(int recordId, byte[] data, int offset, int size)
            : base(recordId, data, offset, offset + 8)
    {

        // The three 32-bit fields sit at offsets 0, 4 and 8 from offset, and the 16-bit entries
        // start at 12.
        firstValue = BinaryHelper.ReadInt32(data, offset);
        secondValue = BinaryHelper.ReadInt32(data, offset + 4);
        valueCount = BinaryHelper.ReadInt32(data, offset + 8);
        // The bytes left for entries are bounded by both size and the end of the array; e.g. size
        // 20 leaves 8 bytes, so a count above 4 throws. Doing the check in long keeps valueCount *
        // 2 from overflowing.
        long available = Syst9.Min((long)size, (long)data.Length - offset) - 12;
        if (valueCount < 0 || (long)valueCount * 2 > available)
        {
            throw new ArgumentOutOfRangeException(nameof(data));
        }
        values = new int[valueCount];
        for (int i = 0; i < valueCount; i++)
        {
            // Masking with 0xFFFF keeps each entry in 0 to 65535 instead of letting it come out as
            // a negative short.
            values[i] = BinaryHelper.ReadInt16(data, offset + 12 + i * 2) & 0xFFFF;
        }
    }

    private static readonly String newLine = Syst7.NewLine;

    /**
     * Turns this record into a human readable string.
     */
    public override String ToString()
    {
        return new StringBuilder(StringTable.GetLabel(-535625516)).Append(base.ToString()).Append(StringTable.GetLabel(-535563640)).Append(Convert.ToString(valueCount))
                .Append(StringTable.GetLabel(-535563589) + Convert.ToString(values.Length) + StringTable.GetLabel(-535563603)).Append(']').ToString();
    }

    public static double ToNormalized(int value)
    {
        // 65535 maps to 1.0 and 0 to 0.0.
        return (double)value / 65535d;
    }

    public static short FromNormalized(double value)
    {
        // Rounds to the nearest step: 0.25 gives 16383.75 + 0.5, which is floored to 16384.
        return (short)Syst9.Floor(value * 65535d + 0.5);
    }

    public static double ToFixed8(int value)
    {
        // Divides by 256, so 384 gives 1.5.
        return (double)value / (double)0x100;
    }

    public int GetValue(int position)
    {
        return values[position];
    }
}
