/*
 * A variable-size metafile polyline record. It reads and writes a 16-bit point count followed by
 * that many pairs of 16-bit coordinates. Drawing hands the point list and the count to the
 * context's drawing target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

[External.Wmf.WmfRecord(Type = MetafileRecordType.META_POLYLINE,
    SizeIsVariable = true)]
internal sealed class PolylineRecord : WmfRecord2
{
    private short pointCount;
    private List<Vector2> points;

    /// <summary>
    /// Starts with an empty list so that GetPoints is never null before ReadFrom.
    /// </summary>
    public PolylineRecord() => this.SetPoints(new List<Vector2>());

    public short GetPointCount() => this.pointCount;

    public void SetPointCount(short value) => this.pointCount = value;

    public List<Vector2> GetPoints() => this.points;

    public void SetPoints(List<Vector2> value) => this.points = value;

    public override void ReadFrom(
        BinaryReader reader)
    {
        this.SetPoints(new List<Vector2>());
        // The stored count drives the loop. A zero or negative count reads no points.
        this.SetPointCount(reader.ReadInt16());
        for (var i = 0; i < this.GetPointCount(); i++)

        {
            var x = reader.ReadInt16();
            var y = reader.ReadInt16();
            this.GetPoints()
                .Add(new Vector2(x, y));
        }
    }

    public override void WriteTo(
        BinaryWriter writer)
    {
        // The list and the stored count must agree before writing, otherwise a FontFormatException
        // is thrown.
        if (this.GetPoints().Count != this.GetPointCount())

        {
            throw new FontFormatException(GetRecordType()
                .ToString() +
                              ResourceStrings.GetString(
                                  -1865301961));
        }

        // Each point takes four bytes, two for each coordinate, on top of a fixed 8. For example,
        // 3 points give 8 + 12 = 20.
        this.SetByteLength((uint)(8 + 4 * this.GetPointCount()));
        base.WriteTo(writer);
        writer.Write(this.GetPointCount());
        foreach (var point in this.GetPoints())

        {
            // Float coordinates are cast to short, which drops any fractional part.
            writer.Write((short)point.X);
            writer.Write((short)point.Y);
        }
    }

    protected override void AppendDetails(
        StringBuilder builder)
    {
        base.AppendDetails(builder);
        builder.AppendLine(ResourceStrings.GetString(-1865301900) +
                     this.GetPointCount());
        builder.AppendLine(ResourceStrings.GetString(-1865301907));
        for (var i = 0; i < this.GetPoints().Count; i++)

        {
            var point = this.GetPoints()[i];
            builder.AppendFormat(ResourceStrings.GetString(-1865301562), point.X, point.Y)
                .AppendLine();
        }
    }

    public override void __nff746b11ce04fafd0e72961b(
        DrawContext context) => context.cwwa()
        .ctby(this.GetPoints(), this.GetPointCount());
}
