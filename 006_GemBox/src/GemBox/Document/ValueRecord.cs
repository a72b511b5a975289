/*
 * Holds the eight signed 16-bit adjustment fields of a value record read from a big-endian reader
 * and exposes them through getters. The format flags decide which fields are present in the data,
 * and absent fields stay 0.
 */
using System.Diagnostics;

namespace GemBox.Document
{
    internal readonly struct ValueRecord
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short xPlacement;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short yPlacement;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short xAdvance;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short yAdvance;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short xPlacementDevice;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short yPlacementDevice;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short xAdvanceDevice;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly short yAdvanceDevice;

        /// <summary>
        /// Fields are read in this fixed order, one 16-bit value for each set flag, so the reader
        /// advances two bytes per flag. A format with only the XAdvance and YAdvance bits reads
        /// four bytes and leaves the other six fields 0. The order has to match the data layout, or
        /// values land in the wrong fields.
        /// </summary>
        public ValueRecord(BigEndianReader reader, cyf format)
        {
            xPlacement = (format & cyf.XPlacement) != 0 ? reader.ReadEnum16() : (short) 0;
            yPlacement = (format & cyf.YPlacement) != 0 ? reader.ReadEnum16() : (short) 0;
            xAdvance = (format & cyf.XAdvance) != 0 ? reader.ReadEnum16() : (short) 0;
            yAdvance = (format & cyf.YAdvance) != 0 ? reader.ReadEnum16() : (short) 0;
            xPlacementDevice = (format & cyf.XPlacementDevice) != 0 ? reader.ReadEnum16() : (short) 0;
            yPlacementDevice = (format & cyf.YPlacementDevice) != 0 ? reader.ReadEnum16() : (short) 0;
            xAdvanceDevice = (format & cyf.XAdvanceDevice) != 0 ? reader.ReadEnum16() : (short) 0;
            yAdvanceDevice = (format & cyf.YAdvanceDevice) != 0 ? reader.ReadEnum16() : (short) 0;
        }

        public short GetXPlacement()
        {
            return xPlacement;
        }

        public short GetYPlacement()
        {
            return yPlacement;
        }

        public short GetXAdvance()
        {
            return xAdvance;
        }

        public short GetYAdvance()
        {
            return yAdvance;
        }

        public short GetXPlacementDevice()
        {
            return xPlacementDevice;
        }

        public short GetYPlacementDevice()
        {
            return yPlacementDevice;
        }

        public short GetXAdvanceDevice()
        {
            return xAdvanceDevice;
        }

        public short GetYAdvanceDevice()
        {
            return yAdvanceDevice;
        }
    }
}
