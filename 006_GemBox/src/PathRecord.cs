/*
 * Pairs a sequence number with a PathBuilder and can build one from a stream. ReadPath reads the
 * sequence number, a point count and flags, then reads every point into a queue before any
 * command, so segments consume points from the queue's front in stream order. The flags choose
 * both the point encoding and the command format. With the 0x00100000 bit, 16-bit headers each say
 * how many points they cover; otherwise each segment has its own command byte. Equality, hashing,
 * cloning and deconstruction all go by sequence number and geometry.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

/// <summary>
/// A 2D vector path containing points and line/curve segments
/// </summary>
internal sealed class PathRecord : IStreamSerializable, System.IEquatable<PathRecord>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint sequenceNumber;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PathBuilder geometry;

    public PathRecord(uint sequenceNumber, PathBuilder geometry)
    {
        this.sequenceNumber = sequenceNumber;
        this.geometry = geometry;
    }
    protected PathRecord(PathRecord original)
    {
        sequenceNumber = original.sequenceNumber;
        geometry = original.geometry;
    }
    protected System.Type EqualityContract()
    {
        return typeof(PathRecord);
    }
    /// <summary>
    /// Returns 12 for every instance; PrintMembers prints it.
    /// </summary>
    public uint GetVersion()
    {
        return 12u;
    }
    public uint GetSequenceNumber()
    {
        return sequenceNumber;
    }
    /// <summary>
    /// Gets the path geometry
    /// </summary>
    public PathBuilder GetGeometry()
    {
        return geometry;
    }
    /// <summary>
    /// Reads an instance of <see cref="PathRecord" /> from the provided <see cref="T:System.IO.Stream" />
    /// </summary>
    /// <param name="stream">The stream to read data from</param>
    /// <returns>A new instance of <see cref="PathRecord" /> initialized with provided data</returns>
    public static PathRecord ReadPath(System.IO.Stream stream)
    {
        uint number = StreamExtensions6.ReadUInt32(stream);
        uint pointCount = StreamExtensions6.ReadUInt32(stream);

        uint flags = StreamExtensions6.ReadUInt32(stream);
        // When both bits are set, the 0x00100000 bit wins for point reading, and it alone selects
        // header-based commands below.
        bool usesPixelPoints = (flags & 0x00100000) != 0;
        bool usesShortVectors = (flags & 0x00020000) != 0;

        Queue<Vector2> points = new Queue<Vector2>();
        for (int i = 0; i < pointCount; i++)
        {
            var point = usesPixelPoints ?
                (Vector2)PixelPoint.ReadFrom(stream) :
                usesShortVectors ?
                (Vector2)ShortVectorReader.qfi(stream) :
                (Vector2)VectorReader.cere(stream);
            points.Enqueue(point);
        }
        PathBuilder builder = new PathBuilder();
        // Every segment read below goes into this single figure.
        PathBuilder.Figure figure = builder.csvq();
        if (usesPixelPoints)
        {
            while (points.Count > 0)
            {
                var header = new PathHeader(StreamExtensions6.ReadUInt16(stream));
                int remaining = header.pointCount;
                // The do-while handles at least one segment per header, even when the header's
                // point count is 0. A Bezier counts 3 points and any other verb 1, so a header
                // with point count 6 and a Bezier verb yields two Bezier segments. The loop also
                // stops as soon as the queue is empty.
                do
                {
                    AddSegment(points, figure, header.command);
                    remaining -= header.command.verb == PathVerb.Bezier ? 3 : 1;
                }
                while (remaining > 0 && points.Count > 0);
            }
        }
        else
        {
            while (points.Count > 0)
            {
                var command = ReadCommand(stream);
                // A Bezier byte is followed by two more command bytes. The loop reads both and
                // keeps only the last, so the third byte's verb and closure are what AddSegment
                // receives.
                if (command.verb == PathVerb.Bezier)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        command = ReadCommand(stream);
                    }
                }
                AddSegment(points, figure, command);
            }
        }

        figure.__n9d2434347907ad9620bdbacc();
        return new PathRecord(number, builder);
    }
    /// <summary>
    /// Hands the geometry of this instance to the provided visitor
    /// </summary>
    /// <param name="visitor"></param>
    public void ApplyTo(NodeVisitor2 visitor)
    {
        visitor.czgb = GetGeometry();
    }

    /// <summary>
    /// Reads one command byte; ReadByte returns -1 at the end of the stream, which becomes
    /// EndOfStreamException.
    /// </summary>
    private static PathCommand ReadCommand(System.IO.Stream stream)
    {
        int value = stream.ReadByte();
        if (value < 0)
        {
            throw new System.IO.EndOfStreamException();
        }
        return new PathCommand((byte)value);
    }

    private static void AddSegment(System.Collections.Generic.Queue<Vector2> points, PathBuilder.Figure figure, PathCommand command)
    {
        // Bezier needs 3 queued points, Start and Line need 1, and any other verb needs 0. A
        // Bezier with only 2 points left throws InvalidDataException before anything is dequeued.
        // Verbs needing 0 points add no segment but can still close the subpath.
        int required = command.verb == PathVerb.Bezier ? 3 : (command.verb == PathVerb.Start || command.verb == PathVerb.Line ? 1 : 0);
        if (points.Count < required)
        {
            throw new System.IO.InvalidDataException();
        }
        switch (command.verb)
        {
            case PathVerb.Start:
                figure.__n009f3fd79748a6457983b780(points.Dequeue(), true, false);
                break;
            case PathVerb.Line:
                figure.__nb0c926a6880f740b9459881e(points.Dequeue(), true, false);
                break;
            case PathVerb.Bezier:
                // C# evaluates arguments left to right, so the three points are passed in queue
                // order.
                figure.__n0e8689de26058429e4647ebd(points.Dequeue(), points.Dequeue(), points.Dequeue(), true, false);
                break;
        }
        if (command.closure == PathFlag.CloseSubpath)
        {
            figure.__nc1aa4e8c2d02a24e065e1115();
        }
    }
    /// <summary>
    /// Writes this instance of <see cref="PathRecord" /> to the provided <see cref="T:System.IO.Stream" />
    /// </summary>
    /// <param name="stream">The stream to write the data to</param>
    public void Save(System.IO.Stream stream)
    {
        // Writes the sequence number followed by two zero 32-bit words.
        StreamExtensions6.WriteUInt32(stream, GetSequenceNumber());
        StreamExtensions6.WriteUInt32(stream, 0);
        StreamExtensions6.WriteUInt32(stream, 0);
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865248976));
        builder.Append(ResourceStrings.GetString(-1865244562));
        // PrintMembers returns true in every case, so a space always comes before the closing
        // brace.
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected bool PrintMembers(System.Text.StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException, rather than overflowing, when little stack
        // remains while members such as the geometry's text are appended.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ResourceStrings.GetString(-1865250469));
        builder.Append(GetVersion().ToString());
        builder.Append(ResourceStrings.GetString(-1865243518));
        builder.Append(GetSequenceNumber().ToString());
        builder.Append(ResourceStrings.GetString(-1865248977));
        // Appending an object uses the geometry's own ToString.
        builder.Append(GetGeometry());
        return true;
    }

    public static bool operator !=(PathRecord left, PathRecord right)
    {
        return !(left == right);
    }

    public static bool operator ==(PathRecord left, PathRecord right)
    {
        // Two nulls are equal, a null and a non-null are not, and otherwise Equals decides.
        return left is null ? right is null : right is not null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Combines the EqualityContract type, the sequence number and the geometry, each through
        // its default comparer, multiplying by -1521134295 between steps. Instances that are equal
        // under Equals therefore get equal hashes.
        return (System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(EqualityContract()) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(sequenceNumber)) * -1521134295 + System.Collections.Generic.EqualityComparer<PathBuilder>.Default.GetHashCode(geometry);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PathRecord);
    }

    public bool Equals(PathRecord other)
    {
        // Null is never equal. Otherwise the EqualityContract types, the sequence numbers, and the
        // geometries under PathBuilder's default comparer must all match.
        return other is null ? false : EqualityContract() == other.EqualityContract() && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(sequenceNumber, other.sequenceNumber) && System.Collections.Generic.EqualityComparer<PathBuilder>.Default.Equals(geometry, other.geometry);
    }
    /// <summary>
    /// Builds through the protected copy constructor, which assigns the same sequence number and
    /// geometry value.
    /// </summary>
    public PathRecord Clone()
    {
        return new PathRecord(this);
    }
    public void Deconstruct(out uint sequenceNumber, out PathBuilder geometry)
    {
        sequenceNumber = GetSequenceNumber();
        geometry = GetGeometry();
    }
    /// <summary>
    /// Splits a 16-bit header: bit 0x8000 is isClosed, the bits of 0x2F00 shifted right by 8 are
    /// the point count, and the low byte is decoded as a PathCommand.
    /// </summary>
    private ref struct PathHeader
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly bool isClosed;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly int pointCount;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly PathCommand command;
        public PathHeader(ushort value)
        {
            isClosed = (value & 0x8000) != 0;
            // Mask 0x2F00 keeps bits 8 to 11 and bit 13. Header 0x2300 gives 0x23, a count of 35,
            // and 0x0300 gives a count of 3.
            pointCount = (value & 0x2F00) >> 8;
            command = new PathCommand((byte)value);
        }
    }
    /// <summary>
    /// The byte's high nibble becomes the closure flag and its low nibble the verb; byte 0x13 gives
    /// closure 1 and verb 3.
    /// </summary>
    private ref struct PathCommand
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly PathFlag closure;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly PathVerb verb;
        public PathCommand(byte value)
        {
            closure = (PathFlag)(byte)((value & 0x0F0) >> 4);
            verb = (PathVerb)(byte)(value & 0x00F);
        }
    }
}
