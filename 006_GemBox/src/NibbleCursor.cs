/*
 * Walks a byte array four bits at a time, high nibble first: index picks the byte, and shift 4
 * selects its high half while shift 0 selects its low half. Value reads or overwrites the selected
 * nibble in place.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal struct NibbleCursor : IRefreshable, IByteCursor {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Byte[] data;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int32 index;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int32 shift;
    internal NibbleCursor (Byte[] o, Int32 index = 0, Int32 shift = 4) {
        this.data = o;
        this.index = index;
        this.shift = shift;
    }
    public Int32 Value { 
            get { 
                return this.data[this.index] >> this.shift & 15;
            }
            set { 
                // Only the selected nibble is cleared before the new bits are ORed in, so value
                // must lie in 0 to 15 to leave the other nibble intact.
                Int32 bitMask = 15 << this.shift;
                Int32 result = this.data[this.index] & ~bitMask;
                if (value != 0) {
                    result |= value << this.shift;
                }
                this.data[this.index] = (Byte)result;
            }
    }
    public void WriteNibbles (Int32 tileData) {
        // Fills the nibbles left before the next byte boundary with tileData; at shift 4 nothing
        // is written, and at shift 0 only the low nibble is.
        while (this.shift != 4) {
            this.Value = tileData;
            this.MoveNext ();
        }
    }
    public void MoveNext () {
        if (this.shift == 0) {
            this.index++;
            this.shift = 4;
            return;
        }
        this.shift -= 4;
    }
    public void MovePrevious () {
        if (this.shift == 4) {
            this.index--;
            this.shift = 0;
            return;
        }
        this.shift += 4;
    }
    public void Refresh () {
        if (this.shift != 4) {
            this.index++;
            this.shift = 4;
        }
    }

    public override String ToString () {
        return String.Format (CultureInfo.InvariantCulture, ResourceStrings.GetString (-1864925323), this.Value, BinaryFormatting.qnm (this.Value, 4));
    }
}
