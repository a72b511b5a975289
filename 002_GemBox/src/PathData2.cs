/*
 * Path record holding a 32-bit handle and a PathGeometry4, with record-style value equality,
 * cloning, deconstruction and ToString. ReadFrom reads the handle, point count and flags, then
 * loads every point into a queue in one of three encodings. It then reads segment descriptors and
 * lets AddSegment dequeue one or three points per segment into a path builder until the queue is
 * empty. Apply makes the geometry the current path of a RenderState4.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PathData2 : RecordBase, IEquatable<PathData2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint handle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PathGeometry4 geometry;

    public PathData2(uint handle, PathGeometry4 geometry)
    {
        this.handle = handle;
        this.geometry = geometry;
    }

    protected PathData2(PathData2 original) 
    {
        handle = original.handle;
        geometry = original.geometry;
    }

    protected Type GetEqualityContract()
    {
        return typeof(PathData2);
    }

    public uint GetRecordType()
    {
        return 12U;
    }

    public uint GetHandle()
    {
        return handle;
    }

    public PathGeometry4 GetGeometry()
    {
        return geometry;
    }

    public static PathData2 ReadFrom(Stream stream)
    {
        uint handle = StreamExtensions5.ReadUInt32(stream);
        uint pointCount = StreamExtensions5.ReadUInt32(stream);
        uint flags = StreamExtensions5.ReadUInt32(stream);
        // The first flag test wins. When both bits are set, points are read as BoundedItem and the
        // short-point bit is ignored.
        bool compressed = (flags & 1048576U) != 0u;
        bool shortPoints = (flags & 131072U) != 0u;
        // The whole point list is read before any descriptor. A point count of 0 leaves the queue
        // empty, reads no descriptors and yields an empty geometry.
        Queue<Vector2> queue = new Queue<Vector2>();
        for (int i = 0; i < pointCount; i++)
        {
            Vector2 vector = compressed ? (Vector2)BoundedItem.Read(stream)
                : shortPoints ? (Vector2)ShortPair.Read(stream) : (Vector2)FloatPoint.Read(stream);
            queue.Enqueue(vector);
        }

        PathGeometry4 geometry = new PathGeometry4();
        PathGeometry4.PathBuilder2 builder = geometry.CreateBuilder();
        if (compressed)
        {
            while (queue.Count > 0)
            {
                // Each 16-bit header covers a run of segments sharing one command.
                SegmentHeader header = new SegmentHeader(StreamExtensions5.ReadUInt16(stream));
                int remaining = header.SegmentCount;
                do
                {
                    AddSegment(queue, builder, header.segment);
                    // A Bezier uses three points, so a count of 3 with a Bezier command adds one
                    // curve, while a Line command adds three lines. The run ends early once the
                    // queue is empty. A count of 0 still adds one segment, because the body runs
                    // before the test.
                    remaining -= header.segment.SegmentType == PathSegmentType.Bezier ? 3 : 1;
                }
                while (remaining > 0 && queue.Count > 0);
            }
        }
        else
        {
            while (queue.Count > 0)
            {
                SegmentCommand command = new SegmentCommand(ReadSegmentByte(stream));
                // A Bezier spans three descriptor bytes. The two after the first are read and only
                // the last is kept, so its subpath flag decides whether the figure closes.
                if (command.SegmentType == PathSegmentType.Bezier)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        command = new SegmentCommand(ReadSegmentByte(stream));
                    }
                }

                AddSegment(queue, builder, command);
            }
        }

        builder.Finish();
        return new PathData2(handle, geometry);
    }

    public void Apply(RenderState4 state)
    {
        state.CurrentPath = GetGeometry();
    }

    private static byte ReadSegmentByte(Stream stream)
    {
        // Stream.ReadByte returns -1 at end of stream, which becomes EndOfStreamException rather
        // than a command byte.
        int value = stream.ReadByte();
        if (value < 0)
        {
            throw new EndOfStreamException();
        }

        return (byte)value;
    }

    private static void AddSegment(Queue<Vector2> queue,
        PathGeometry4.PathBuilder2 curvePathBuilder, SegmentCommand flags)
    {
        // Segment types other than Start, Line and Bezier dequeue nothing, but the close flag is
        // still applied.
        switch (flags.SegmentType)
        {
            case PathSegmentType.Start:
                curvePathBuilder.MoveTo(queue.Dequeue(), true, false);
                break;
            case PathSegmentType.Line:
                curvePathBuilder.LineTo(queue.Dequeue(), true, false);
                break;
            case PathSegmentType.Bezier:
                // C# evaluates arguments left to right, so CurveTo receives the three points in
                // stream order.
                curvePathBuilder.CurveTo(queue.Dequeue(), queue.Dequeue(), queue.Dequeue(), true, false);
                break;
        }

        if (flags.SubpathFlag == PathFlags.CloseSubpath)
        {
            curvePathBuilder.CloseFigure();
        }
    }

    /// <summary>
    /// Writes the handle and two zero 32-bit fields, matching the three header fields ReadFrom
    /// begins with, with a point count of 0.
    /// </summary>
    public void Write(Stream stream)
    {
        StreamExtensions5.WriteUInt32(stream, GetHandle());
        StreamExtensions5.WriteUInt32(stream, 0U);
        StreamExtensions5.WriteUInt32(stream, 0U);
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898432175));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected bool AppendFields(StringBuilder stringBuilder)
    {
        // Throws InsufficientExecutionStackException before the stack runs out if appending a
        // nested geometry recurses too deeply.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        stringBuilder.Append(ResourceStrings.ResolveString(1898430724));
        stringBuilder.Append(GetRecordType().ToString());
        stringBuilder.Append(ResourceStrings.ResolveString(1898435149));
        stringBuilder.Append(GetHandle().ToString());
        stringBuilder.Append(ResourceStrings.ResolveString(1898432216));
        stringBuilder.Append(GetGeometry());
        return true;
    }

    public static bool operator !=(PathData2 left, PathData2 right)
    {
        return !(left == right);
    }

    /// <summary>
    /// The reference check first makes two nulls equal; otherwise the left side's Equals handles a
    /// null right side.
    /// </summary>
    public static bool operator ==(PathData2 left, PathData2 right)
    {
        return ReferenceEquals(left, right) || (left is not null && left.Equals(right));
    }

    public override int GetHashCode()
    {
        // Hashes the same three parts that Equals compares, so equal records hash alike.
        return (EqualityComparer<Type>.Default.GetHashCode(GetEqualityContract()) * -1521134295 + 
                EqualityComparer<uint>.Default.GetHashCode(handle)) * -1521134295 + 
                EqualityComparer<PathGeometry4>.Default.GetHashCode(geometry);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PathData2);
    }

    public bool Equals(PathData2 other)
    {
        // Equal only when the contract types match and both handle and geometry compare equal
        // under the default comparers. Geometry equality is whatever PathGeometry4 defines.
        return ReferenceEquals(this, other) || (other is not null &&
            GetEqualityContract() == other.GetEqualityContract() &&
            EqualityComparer<uint>.Default.Equals(handle, other.handle) &&
            EqualityComparer<PathGeometry4>.Default.Equals(geometry, other.geometry));
    }

    public PathData2 Clone()
    {
        return new PathData2(this);
    }

    public void Deconstruct(out uint handle, out PathGeometry4 geometry)
    {
        handle = GetHandle();
        geometry = GetGeometry();
    }

    /// <summary>
    /// Unpacks a 16-bit run header. Bit 15 is IsContinued, SegmentCount comes from masked bits of
    /// the high byte, and the low byte is the run's SegmentCommand. For example, 0x8305 gives
    /// IsContinued true, count 3 and command byte 0x05.
    /// </summary>
    private ref struct SegmentHeader
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly bool IsContinued;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int SegmentCount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly SegmentCommand segment;

        public SegmentHeader(ushort val)
        {
            IsContinued = (val & 0x8000) != 0;
            SegmentCount = (val & 0x2F00) >> 8;
            segment = new SegmentCommand((byte)val);
        }
    }

    private ref struct SegmentCommand
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly PathFlags SubpathFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly PathSegmentType SegmentType;

        /// <summary>
        /// The high nibble is the subpath flag and the low nibble the segment type, so byte 0x31
        /// yields flag 3 and type 1.
        /// </summary>
        public SegmentCommand(byte val)
        {
            SubpathFlag = (PathFlags)((val & 0xF0) >> 4);
            SegmentType = (PathSegmentType)(val & 0x0F);
        }
    }
}
