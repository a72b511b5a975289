/*
 * Decodes positioned destinations from a binary stream and turns them into cell positions. Read
 * seeks to an absolute offset, reads a ushort type tag and hands the rest of the record to one of
 * three nested readers; each stores a signed left and top pair in the base class. At resolve time
 * the indexed kind tries to take a point from the rendered element's outline, while the other two
 * kinds return the stored coordinates.
 */
using System.Collections.Generic;
using System.IO;
using System.Numerics;

internal abstract class Destination {

    readonly short left;
    readonly short top;

    public abstract CellPosition Resolve(Element7 element, FrameState2 state, GlyphRunList glyphs);

    protected Destination(short left, short top) {
        this.left = left;
        this.top  = top;
    }

    protected short GetX() => left;
    protected short GetY() => top;

    public static Destination Read(BinaryStreamReader reader, long offset) {
        // The offset is counted from the start of the stream, so the reader's current position
        // does not matter and is changed by the call.
        reader.bkpr(offset, SeekOrigin.Begin);
        ushort type = reader.bkqc();
        Destination destination;
        switch (type) {
            case 1:
                destination = FitDestination.Read(reader);
                break;
            case 2:
                destination = IndexedDestination.Read(reader);
                break;
            case 3:
                destination = PointDestination.Read(reader);
                break;
            // Any tag other than 1, 2 or 3 stops reading with a DocumentException that includes
            // the tag value.
            default:
                throw new DocumentException($"{StringTable.bvwc(-1060718487)}{type}{StringTable.bvwc(-1060718520)}");
        }
        return destination;
    }

    internal sealed class IndexedDestination : Destination {

        readonly ushort pointId;

        public IndexedDestination(short left, short top, ushort pointId) : base(left, top) {
            this.pointId = pointId;
        }

        public static IndexedDestination Read(BinaryStreamReader reader) {
            short left     = reader.bkpv();
            short top      = reader.bkpv();
            ushort pointId = reader.bkqc();

            return new IndexedDestination(left, top, pointId);
        }

        public override CellPosition Resolve(Element7 element, FrameState2 state, GlyphRunList glyphs) {
            // A point lookup is tried only when buhw() returns a non-default value; otherwise the
            // stored coordinates are used.
            if (glyphs.__n4653df2910a9b009e70ad089().buhw() != default) {
                mk source           = state.GetSource().aulr();
                TextDecoration decoration = state.GetSource().ault();
                drn format          = glyphs.__n4653df2910a9b009e70ad089().buiq();
                elb options         = glyphs.__n4653df2910a9b009e70ad089().buiu();

                if (element.__n08514d2b33b486c2eebaaf9a(state.GetStatus(), source, decoration, format, options, out IReadOnlyList<ixv> graphics)) {
                    foreach (ixv graphic in graphics) {
                        // The scan stops at the first graphic that is not a bms, so only a leading
                        // run of such graphics is searched.
                        if (!(graphic is bms shape))
                            break;

                        IList<GlyphPoint> points = shape.aahf().syc();

                        // pointId indexes the outline's point list directly; a shape with too few
                        // points is passed over and the next graphic is tried.
                        if (pointId < points.Count) {
                            Vector2 point = points[pointId].bngn;

                            // The cast to short drops the fraction, so a point at (12.7, 40.2)
                            // gives the cell position (12, 40).
                            return new CellPosition((short)point.X, (short)point.Y);
                        }
                    }
                }
            }

            return new CellPosition(GetX(), GetY());
        }
    }

    internal sealed class PointDestination : Destination {

        readonly ushort contourId;
        readonly ushort pointId;

        public PointDestination(short left, short top, ushort contourId, ushort pointId) : base(left, top) {
            this.contourId = contourId;
            this.pointId = pointId;
        }

        public static PointDestination Read(BinaryStreamReader reader) {
            short left          = reader.bkpv();
            short top           = reader.bkpv();
            // Unlike the indexed kind, both ids are read with bkqd rather than bkqc; they are
            // kept, but Resolve does not use them.
            ushort contourId    = reader.bkqd();
            ushort pointId      = reader.bkqd();

            return new PointDestination(left, top, contourId, pointId);
        }

        public override CellPosition Resolve(Element7 element, FrameState2 state, GlyphRunList glyphs) => new CellPosition(GetX(), GetY());
    }

    internal sealed class FitDestination : Destination {

        public FitDestination(short left, short top) : base(left, top) {
        }

        public static FitDestination Read(BinaryStreamReader reader) {
            short left = reader.bkpv();
            short top = reader.bkpv();

            return new FitDestination(left, top);
        }

        public override CellPosition Resolve(Element7 element, FrameState2 state, GlyphRunList glyphs) => new CellPosition(GetX(), GetY());
    }
}
