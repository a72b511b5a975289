/*
 * Models a record that holds two signed 16-bit coordinates and, in some formats, extra indices
 * read from the stream. Read seeks to the record, reads a format code, and lets the matching
 * nested class read the rest. Callers then ask ResolvePoint for a ShapePoint. DefaultGeometry and
 * PairedGeometry resolve to the stored coordinates, while ReferencedGeometry may take a point from
 * a glyph outline instead and falls back to the stored pair.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal abstract class ShapeGeometry2
{
    /// <summary>
    /// These are the stored coordinates that every ResolvePoint returns, either directly or as the
    /// fallback.
    /// </summary>
    private readonly short x;
    private readonly short y;

    protected ShapeGeometry2(short px, short py)
    {
        x = px;
        y = py;
    }

    public abstract ShapePoint ResolvePoint(GlyphContext context, TextRunStyle runStyle, RenderOptions2 options);

    protected short GetFirstValue()
    {
        return x;
    }

    protected short GetSecondValue()
    {
        return y;
    }

    /// <summary>
    /// offset is measured from the start of the stream, and on return the reader sits just past the
    /// record. Codes 1, 2 and 3 select DefaultGeometry, ReferencedGeometry and PairedGeometry. Any
    /// other code throws RecordFormatException with the code in its message.
    /// </summary>
    public static ShapeGeometry2 Read(BigEndianReader reader, long offset)
    {
        reader.SeekTo(offset, System.IO.SeekOrigin.Begin);
        ushort anchorType = reader.ReadEnumUInt16();
        switch (anchorType)
        {
            case 1:
                return DefaultGeometry.Read(reader);
            case 2:
                return ReferencedGeometry.Read(reader);
            case 3:
                return PairedGeometry.Read(reader);
            default:
                throw new RecordFormatException(ResourceStrings.GetString(-1865259504) + anchorType.ToString() + ResourceStrings.GetString(-1865259407));
        }
    }

    internal sealed class ReferencedGeometry : ShapeGeometry2
    {
        /// <summary>
        /// Index into the point list of a glyph outline; if no outline has that many points, the
        /// stored coordinates are used.
        /// </summary>
        private readonly ushort pointIndex;

        public ReferencedGeometry(short x, short y, ushort pointIndex) : base(x, y)
        {
            this.pointIndex = pointIndex;
        }

        public static ReferencedGeometry Read(BigEndianReader reader)
        {
            short firstValue = reader.ReadEnum16();
            short secondValue = reader.ReadEnum16();
            ushort index = reader.ReadEnumUInt16();
            return new ReferencedGeometry(firstValue, secondValue, index);
        }

        /// <summary>
        /// Only when the options' bhyw() value is nonzero does this ask the context for drawables
        /// built from the run's typeface, paint bounds and fill mode and from the options' formula
        /// source and value. Drawables are checked in order: the first one that is not a
        /// GlyphOutlineShape ends the search, and an outline too short for pointIndex is skipped.
        /// The first outline that has the point supplies it, with X and Y cast to short. Every
        /// other path returns the stored pair.
        /// </summary>
        public override ShapePoint ResolvePoint(GlyphContext context, TextRunStyle runStyle, RenderOptions2 options)
        {
            if ((int)options.__nfcbc7d474666bba9f15ac1f5().bhyw() != 0)
            {
                GuideBounds bounds = runStyle.GetPaint().btbo();
                FillMode4 fillMode = runStyle.GetPaint().btbq();
                FormulaSource formulaSource = options.__nfcbc7d474666bba9f15ac1f5().bhzq();
                FormulaValue formulaValue = options.__nfcbc7d474666bba9f15ac1f5().bhzu();
                if (context.__n4affda4f278ad687924a07cf(runStyle.GetTypeface(), bounds, fillMode, formulaSource, formulaValue, out IReadOnlyList<DrawableBase> drawables))
                {
                    foreach (DrawableBase drawable in drawables)
                    {
                        GlyphOutlineShape outline = drawable as GlyphOutlineShape;
                        if (outline == null)
                        {
                            break;
                        }
                        IList<ContourPoint> points = outline.GetSource().asdj();
                        if (pointIndex < points.Count)
                        {
                            Vector2 point = points[pointIndex].zuw;
                            return new ShapePoint((short)point.X, (short)point.Y);
                        }
                    }
                }
            }
            return new ShapePoint(GetFirstValue(), GetSecondValue());
        }
    }

    internal sealed class PairedGeometry : ShapeGeometry2
    {
        /// <summary>
        /// Two unsigned 16-bit ids that follow the coordinates in the record.
        /// </summary>
        private readonly ushort firstId;
        private readonly ushort secondId;

        public PairedGeometry(short x, short y, ushort firstId, ushort secondId) : base(x, y)
        {
            this.firstId = firstId;
            this.secondId = secondId;
        }

        /// <summary>
        /// Layout: two signed 16-bit coordinates, then two unsigned 16-bit ids, read in that order.
        /// </summary>
        public static PairedGeometry Read(BigEndianReader reader)
        {
            short firstValue = reader.ReadEnum16();
            short secondValue = reader.ReadEnum16();
            ushort first = reader.ReadUInt16Value();
            ushort second = reader.ReadUInt16Value();
            return new PairedGeometry(firstValue, secondValue, first, second);
        }

        public override ShapePoint ResolvePoint(GlyphContext context, TextRunStyle runStyle, RenderOptions2 options)
        {
            return new ShapePoint(GetFirstValue(), GetSecondValue());
        }
    }

    /// <summary>
    /// The record body is just the two signed coordinates.
    /// </summary>
    internal sealed class DefaultGeometry : ShapeGeometry2
    {
        public DefaultGeometry(short x, short y) : base(x, y)
        {
        }

        public static DefaultGeometry Read(BigEndianReader reader)
        {
            short firstValue = reader.ReadEnum16();
            short secondValue = reader.ReadEnum16();
            return new DefaultGeometry(firstValue, secondValue);
        }

        public override ShapePoint ResolvePoint(GlyphContext context, TextRunStyle runStyle, RenderOptions2 options)
        {
            return new ShapePoint(GetFirstValue(), GetSecondValue());
        }
    }
}
