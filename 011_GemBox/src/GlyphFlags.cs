/*
 * Unpacks one value read from a BinaryStreamReader into an immutable set of four single-bit flags.
 * It also keeps the part of the value from bit 7 up, cast to a byte.
 */
using System.Diagnostics;

internal readonly struct GlyphFlags
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool firstFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool secondFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool thirdFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool fourthFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte shiftedValue;

    private GlyphFlags(bool a, bool b, bool c, bool d, byte e)
    {
        this.firstFlag = a;
        this.secondFlag = b;
        this.thirdFlag = c;
        this.fourthFlag = d;
        this.shiftedValue = e;
    }

    public bool GetFirstFlag() => this.firstFlag;

    public bool GetSecondFlag() => this.secondFlag;

    public bool GetThirdFlag() => this.thirdFlag;

    public bool GetFourthFlag() => this.fourthFlag;

    public byte GetShiftedValue() => this.shiftedValue;

    public static GlyphFlags Read(BinaryStreamReader a)
    {
        var value = a.bkqc();
        var first = (value & 1) == 1;
        var second = ((value >> 1) & 1) == 1;
        var third = ((value >> 2) & 1) == 1;
        var fourth = ((value >> 3) & 1) == 1;
        // Bits 4 to 6 are dropped. For example, 139 (bits 0, 1, 3 and 7) gives the flags true,
        // true, false, true and a shifted value of 1.
        var shifted = (byte)(value >> 7);

        return new GlyphFlags(first, second, third, fourth, shifted);
    }
}
