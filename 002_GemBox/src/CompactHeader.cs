/*
 * Packs a routing pattern and two small integers into one 16-bit word.
 */
using System.Diagnostics;
using GemBox.Pdf;

#pragma warning disable
readonly struct CompactHeader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ushort value;

    public CompactHeader(EdgeRoutingPattern a, int b, int c = 0)
    {
        // The pattern fills the low byte, the low four bits of b shift to bit 8, and the low three
        // bits of c shift to bit 11; for example, pattern 2, b 5 and c 1 give 0x0D02.
        value = (ushort)((byte)a | (b & 15) << 8 | (c & 7) << 11);
    }

    /// <summary>
    /// Only the low byte is read back, so b and c do not affect the kind.
    /// </summary>
    public EdgeRoutingPattern GetKind() => (EdgeRoutingPattern)(this.value & 255);
}
