/*
 * Flattens cubic Bézier paths into point lists by recursive subdivision. It also supplies stream
 * helpers for bounded block reads, growing pooled reads, byte-array conversion, byte-wise regex
 * search in either direction, limited copying and scoped seeking. CubicBezierPath holds either a
 * flat point list or one explicit segment plus optional continuation points. Flatten packs either
 * form into one buffer and walks it in steps of three points. TransformedShape2 is an abstract
 * drawable image source that carries a matrix. UnsupportedFilter reports its key and parameters
 * but refuses to decode.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text.RegularExpressions;

#endregion

internal sealed class CubicBezierPath : GeometryBase2
{
    /// <summary>
    /// True only for the array constructor. In that case control1, control2 and segmentEnd stay
    /// default and points holds the whole path, start point included.
    /// </summary>
    private readonly bool isPointList;
    private readonly Coordinate control1;
    private readonly Coordinate control2;
    private readonly Coordinate segmentEnd;
    private readonly Coordinate[] points;
    private readonly Coordinate firstPoint;
    private readonly Coordinate lastPoint;

    public CubicBezierPath(Coordinate[] points)
    {
        this.isPointList = true;

        this.points = points ?? throw new ArgumentNullException(nameof(points));

        // A list needs the start point plus three points per segment. Lengths 4, 7 and 10 pass; 5
        // or 6 fail the check below.
        Guard.NotLess(points.Length, 4, nameof(points));
        if ((points.Length - 1) % 3 != 0)
            throw new ArgumentOutOfRangeException(nameof(points), ResourceStrings.GetString(-1865258281));

        this.firstPoint = points[0];
        this.lastPoint = points[points.Length - 1];
    }

    public CubicBezierPath(Coordinate start, Coordinate control1, Coordinate control2, Coordinate end) : this(start, control1, control2, end, null)
    {
    }

    /// <summary>
    /// morePoints continues the path after end in groups of three. lastPoint is its final item, or
    /// end when it is null.
    /// </summary>
    public CubicBezierPath(Coordinate start, Coordinate control1, Coordinate control2, Coordinate end, params Coordinate[] morePoints)
    {
        this.firstPoint = start;
        this.control1 = control1;
        this.control2 = control2;
        this.segmentEnd = end;
        this.points = morePoints;
        this.lastPoint = morePoints == null ? end : morePoints[morePoints.Length - 1];
    }

    public Coordinate FirstPoint()
    {
        return this.firstPoint;
    }

    public Coordinate LastPoint()
    {
        return this.lastPoint;
    }

    public IEnumerable<Coordinate> Flatten(float tolerance)
    {
        PointBuffer<Coordinate> buffer = default;
        this.Flatten(ref buffer, tolerance);

        // The points are copied into an array of exactly Count items before the buffer is
        // released, so the result no longer depends on the buffer.
        var result = new Coordinate[buffer.Count()];
        buffer.CopyTo(result);
        buffer.Release();
        return result;
    }

    public void Flatten(ref PointBuffer<Coordinate> target, float tolerance)
    {
        // The single-segment form with no continuation flattens its four points directly, without
        // building a combined buffer.
        if (!this.isPointList && this.points == null)
        {
            CubicBezierPath.FlattenCubic(this.FirstPoint(), this.control1, this.control2, this.segmentEnd, tolerance,
                ref target);
            return;
        }

        // Builds one contiguous buffer with the explicit segment's four points first, then any
        // continuation points. Segment k then starts at index 3k and shares its first point with
        // the previous segment's end.
        PointBuffer<Coordinate> source = default;
        if (!this.isPointList)
        {
            source.Add(this.FirstPoint());
            source.Add(this.control1);
            source.Add(this.control2);
            source.Add(this.segmentEnd);
        }

        if (this.points != null)
            source.AddRange(this.points);

        CubicBezierPath.FlattenSegments(ref source, ref target, tolerance);

        source.Release();
    }

    /// <summary>
    /// Flattens one cubic given as four points through the same per-segment routine as the list
    /// form, with a fresh counter.
    /// </summary>
    internal static void FlattenCubic(Coordinate start, Coordinate control1, Coordinate control2, Coordinate end, float tolerance, ref PointBuffer<Coordinate> target)
    {
        target.Add(start);

        PointBuffer<Coordinate> source = default;
        source.Add(start);
        source.Add(control1);
        source.Add(control2);
        source.Add(end);
        var counter = 0;
        CubicBezierPath.FlattenSegment(0, ref source, ref target, ref counter, tolerance);

        source.Release();
    }

    public CubicBezierPath Transform(Matrix3x2 matrix)
    {
        // The identity matrix returns this instance rather than a new one.
        if (matrix.IsIdentity)
            return this;

        Coordinate[] transformed = null;
        int index;
        if (this.points != null)
        {
            transformed = new Coordinate[this.points.Length];
            for (index = 0; index < this.points.Length; index++)
                transformed[index] = Coordinate.Transform(this.points[index], matrix);
        }

        // The point-list form is rebuilt from the transformed array alone, since its control
        // fields are unused.
        if (this.isPointList)
            return new CubicBezierPath(transformed);

        var start = Coordinate.Transform(this.FirstPoint(), matrix);
        var first = Coordinate.Transform(this.control1, matrix);
        var second = Coordinate.Transform(this.control2, matrix);
        var end = Coordinate.Transform(this.segmentEnd, matrix);

        return new CubicBezierPath(start, first, second, end, transformed);
    }

    /// <summary>
    /// Each CubicTo takes the next three points. A point list starts at index 1 to skip its start
    /// point: seven points give CubicTo(1,2,3) and CubicTo(4,5,6). Continuation points start at 0
    /// because end already precedes them.
    /// </summary>
    public void AppendTo(PathBuilder.Figure figure)
    {
        if (!this.isPointList)
            figure.CubicTo(this.control1, this.control2, this.segmentEnd, true, false);
        if (this.points != null)
            for (var index = this.isPointList ? 1 : 0; index < this.points.Length; index += 3)
                figure.CubicTo(this.points[index], this.points[index + 1], this.points[index + 2], true, false);
    }

    GeometryBase2 GeometryBase2.Transform(Matrix3x2 matrix)
    {
        return this.Transform(matrix);
    }

    private static void FlattenSegments(ref PointBuffer<Coordinate> source, ref PointBuffer<Coordinate> target, float tolerance)
    {
        // Seven points give (7 - 1) / 3 = 2 segments. A trailing remainder of one or two points is
        // ignored.
        var segmentCount = (source.Count() - 1) / 3;

        for (var segment = 0; segment < segmentCount; segment++)
        {
            // The counter is reset for each segment. Segment 0 always adds its start. For later
            // segments counter++ is 0 on the first test, so the start, equal to the previous
            // segment's end, is not added twice.
            var counter = 0;
            CubicBezierPath.FlattenSegment(segment, ref source, ref target, ref counter, tolerance);
        }
    }

    private static void FlattenSegment(int segment, ref PointBuffer<Coordinate> source, ref PointBuffer<Coordinate> target, ref int counter, float tolerance)
    {
        // Clamping keeps Math.Log below finite and keeps minLength positive.
        if (tolerance < 0.000001f)
            tolerance = 0.000001f;

        var offset = segment * 3;
        // Each Coordinate from the buffer is converted to Vector2 so the Bernstein evaluation can
        // use vector arithmetic.
        Vector2 p0 = source[offset];
        Vector2 p1 = source[offset + 1];
        Vector2 p2 = source[offset + 2];
        Vector2 p3 = source[offset + 3];
        Vector2 start = CubicBezierPath.Evaluate(0, p0, p1, p2, p3);

        if (segment == 0 || counter++ != 0)
            target.Add(start);

        // This is compared with the squared chord length. Tolerance 0.1 gives 0.175, so
        // subdivision stops once a chord is shorter than about 0.418.
        var minLength = 1.75f * tolerance;
        // This is the largest allowed cosine of the angle at the midpoint, where -1 is perfectly
        // straight. Tolerance 1 gives 5·10^-4 − 1 = −0.9995, and the Min keeps it at no more than
        // −0.99949997. Tolerance 0.1 gives about −0.9999975, a stricter limit. Smaller tolerances
        // therefore demand straighter pieces.
        var maxCosine = Math.Min(-0.9994999766349792, 5d * Math.Pow(10, Math.Log(tolerance) - 4) - 1);

        CubicBezierPath.FlattenSegment(0, 1, p0, p1, p2, p3, 0, ref target, minLength, maxCosine);
        // The end point is added after recursion has added all interior points in increasing t
        // order.
        target.Add(CubicBezierPath.Evaluate(1, p0, p1, p2, p3));
    }

    private static void FlattenSegment(float from, float to, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, int depth, ref PointBuffer<Coordinate> target,
        float minLength, double maxCosine)
    {
        // Caps recursion at a depth of 1000 whatever the curve shape.
        if (depth > 999)
            return;

        Vector2 startPoint = CubicBezierPath.Evaluate(from, p0, p1, p2, p3);
        Vector2 endPoint = CubicBezierPath.Evaluate(to, p0, p1, p2, p3);
        var middle = (from + to) / 2;
        Vector2 middlePoint = CubicBezierPath.Evaluate(middle, p0, p1, p2, p3);

        // An interval whose chord is shorter than the limit adds no interior points.
        if ((startPoint - endPoint).LengthSquared() < minLength)
            return;

        var toStart = Vector2.Normalize(startPoint - middlePoint);
        var toEnd = Vector2.Normalize(endPoint - middlePoint);

        // An interval is split when its midpoint bends more than the limit allows. It is also
        // always split when its middle is t = 0.5, which only the top interval [0,1] has. That
        // forces one split even when the curve's midpoint lies on the chord. Points are added in
        // order: left half, midpoint, right half.
        if (Vector2.Dot(toStart, toEnd) > maxCosine || Math.Abs(middle - 0.5f) < 0.0001f)
        {
            CubicBezierPath.FlattenSegment(from, middle, p0, p1, p2, p3, depth + 1, ref target, minLength,
                maxCosine);
            target.Add(middlePoint);
            CubicBezierPath.FlattenSegment(middle, to, p0, p1, p2, p3, depth + 1,
                ref target, minLength, maxCosine);
        }
    }

    /// <summary>
    /// Bernstein form of a cubic. t = 0 gives p0, t = 1 gives p3, and t = 0.5 gives (p0 + 3p1 + 3p2
    /// + p3) / 8.
    /// </summary>
    private static Vector2 Evaluate(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        var inverse = 1 - t;
        var tSquared = t * t;
        var inverseSquared = inverse * inverse;
        var inverseCubed = inverseSquared * inverse;
        var tCubed = tSquared * t;

        return inverseCubed * p0 + 3 * inverseSquared * t * p1 + 3 * inverse * tSquared * p2 + tCubed * p3;
    }
}

internal abstract class TransformedShape2 : ImageSource2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Matrix3x2 transform;

    private protected TransformedShape2(Matrix3x2 transform)
    {
        this.transform = transform;
    }

    public sealed override bool IsDrawable => true;

    /// <summary>
    /// Each instance serves as its own data key.
    /// </summary>
    public sealed override object DataKey => this;

    /// <summary>
    /// Rounds the value PolygonGeometry2.GetMaxScale returns for this transform to three decimals,
    /// so 1.23456 becomes 1.235.
    /// </summary>
    private protected double GetRoundedScale()
    {
        return Math.Round(PolygonGeometry2.GetMaxScale(this.transform), 3);
    }

    public abstract TransparencyFlags CreateDrawable();

    public abstract TransformedShape2 WithTransform(Matrix3x2 matrix);

    public abstract void Draw2(ContentRenderer2 renderer, DrawingContextBase context, Bounds bounds, Bounds clipBounds, Alignment? alignment);
}

internal sealed class UnsupportedFilter : FilterBase
{
    internal UnsupportedFilter(DocumentContext context, int index) : base(context, index)
    {
    }

    public override FilterName FilterType => FilterName.Unknown;

    public string GetDescription()
    {
        return this.GetFilterKey().ToString();
    }

    public PdfDictionary GetStreamData()
    {
        return this.GetParameters();
    }

    /// <summary>
    /// Decode throws for every mode. CanDecode returns false for every mode, so callers that check
    /// it first never reach this.
    /// </summary>
    internal override Stream Decode(FileAccessMode mode, Stream stream, DecodeContext2 context)
    {
        throw this.CreateUnsupportedException(mode);
    }

    internal override bool CanDecode(FileAccessMode mode)
    {
        return false;
    }
}

internal static class StreamExtensions3
{
    /// <summary>
    /// ThreadStatic gives each thread its own buffer, created lazily by GetSharedBuffer with 81920
    /// elements. An inline initializer would run only on the first thread.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [ThreadStatic]
    private static ReusableBuffer<byte> sharedBuffer;

    /// <summary>
    /// Loops until at least minimum bytes are read, asking each time for up to count minus the
    /// bytes read so far. With minimum 10 and count 16, reads of 6 and then 8 return 14. At end of
    /// stream it either throws or returns the short total.
    /// </summary>
    public static int ReadBlock(this Stream stream, byte[] buffer, int offset, int count, int minimum, bool throwOnEnd)
    {
        int read;
        var total = 0;
        while (total < minimum)
            if ((read = stream.Read(buffer, offset + total, count - total)) == 0)
            {
                if (throwOnEnd)
                    throw new EndOfStreamException();
                return total;
            }
            else
            {
                total += read;
            }

        return total;
    }

    public static ArraySegment<byte> ReadPooled(this Stream stream, System.Buffers.ArrayPool<byte> pool, bool keepPooled, int initialSize)
    {
        int size;
        int offset;
        int count;
        int read;
        byte[] buffer;
        byte[] larger;

        if (keepPooled && pool == null)
            throw new InvalidOperationException();

        // A seekable stream is read in one go for exactly the remaining bytes. The segment length
        // marks the valid bytes, since a rented array may be longer than asked. Convert.ToInt32
        // throws OverflowException when more than int.MaxValue bytes remain.
        if (stream.CanSeek)
        {
            size = Convert.ToInt32(stream.Length - stream.Position);
            buffer = keepPooled ? pool.Rent(size) : new byte[size];

            return new ArraySegment<byte>(buffer, 0, stream.ReadBlock(buffer, 0, size, size, true));
        }

        if (pool == null)
            pool = System.Buffers.ArrayPool<byte>.Shared;

        size = initialSize;
        offset = 0;
        count = size;
        buffer = pool.Rent(size);

        // Each full read doubles the buffer and fills its new second half. With initialSize 4, the
        // first read takes bytes 0–3; after a full read size becomes 8 and the next read takes
        // bytes 4–7; then size becomes 16 and the next read takes 8–15. The loop ends on the first
        // short read, and the total is offset plus that read.
        while ((read = stream.ReadBlock(buffer, offset, count, count, false)) == count)
        {
            offset = size;
            size *= 2;

            larger = pool.Rent(size);
            Buffer.BlockCopy(buffer, 0, larger, 0, offset);
            pool.Return(buffer);
            buffer = larger;
            count = offset;
        }

        count = offset + read;
        if (keepPooled)
            return new ArraySegment<byte>(buffer, 0, count);

        // The copy is sized to the last doubled size rather than the byte count. The segment
        // limits it to count, and the rented buffer goes back to the pool.
        var result = new byte[size];
        Buffer.BlockCopy(buffer, 0, result, 0, count);
        pool.Return(buffer);

        return new ArraySegment<byte>(result, 0, count);
    }

    public static byte[] ToByteArray(this Stream stream)
    {
        MemoryStream memoryStream;

        // MemoryStream.ToArray returns the whole contents whatever the position. A seekable stream
        // is rewound to 0 first so it is read from its start. A non-seekable one is copied from
        // its current position.
        if ((memoryStream = stream as MemoryStream) != null)
            return memoryStream.ToArray();

        if (stream.CanSeek)
        {
            var result = new byte[stream.Length];

            if (stream.Position != 0)
                stream.Position = 0;
            BigEndianReader2.ReadExactly(stream, result);

            return result;
        }

        using (memoryStream = new MemoryStream())
        {
            DocumentPartCopier.CopyStream(stream, memoryStream);
            return memoryStream.ToArray();
        }
    }

    public static ArraySegment<byte> ToArraySegment(this Stream stream)
    {
        MemoryStream memoryStream;

        // Wrapping streams are unwrapped recursively until a MemoryStream or another stream is
        // reached.
        if ((memoryStream = stream as MemoryStream) != null)
            return MemoryStreamHelper.GetWrittenSegment(memoryStream);

        if (stream is WrappingStream wrapper)
            return ToArraySegment(wrapper.GetBaseStream());

        return new ArraySegment<byte>(stream.ToByteArray());
    }

    /// <summary>
    /// The using block disposes the stream even when conversion throws.
    /// </summary>
    public static byte[] ToBytesAndDispose(this Stream stream)
    {
        using (stream)
        {
            return stream.ToByteArray();
        }
    }

    public static byte[] ToBufferOrArray(this Stream stream)
    {
        MemoryStream memoryStream;
        byte[] buffer;

        // GetBuffer throws UnauthorizedAccessException for a MemoryStream whose buffer is not
        // publicly visible. The internal buffer is returned only when it holds no spare capacity,
        // and then the caller shares storage with the stream.
        if ((memoryStream = stream as MemoryStream) != null)
            try
            {
                buffer = memoryStream.GetBuffer();

                return buffer.Length == memoryStream.Length ? buffer : memoryStream.ToArray();
            }
            catch (UnauthorizedAccessException)
            {
                return memoryStream.ToArray();
            }

        return stream.ToByteArray();
    }

    /// <summary>
    /// Each byte becomes one char, so byte values map to chars 0–255 and match offsets are byte
    /// offsets. position is the absolute stream position where the match starts, or -1. The stream
    /// position is not restored afterwards.
    /// </summary>
    public static Match FindMatch(this Stream stream, Regex regex, int overlap, long maxLength, int bufferSize, out long position)
    {
        var start = stream.Position;

        var buffer = new char[bufferSize];
        Match match;

        if (regex.RightToLeft)
        {
            match = stream.FindMatchBackward(regex, overlap, maxLength, buffer, out long offset);

            if (match.Success)
                position = start - offset;
            else
                position = -1;
        }
        else
        {
            match = stream.FindMatchForward(regex, overlap, maxLength, buffer, out long offset);

            if (match.Success)
                position = start + offset;
            else
                position = -1;
        }

        return match;
    }

    /// <summary>
    /// Reads chunks of buffer.Length bytes. Each new chunk keeps the last overlap − 1 chars of the
    /// previous one, so a match crossing a boundary is found if it is no longer than overlap.
    /// offset tracks the distance from the starting position to buffer[0]; with size 1024 and
    /// overlap 16, the second chunk's buffer[0] sits at 1009.
    /// </summary>
    private static Match FindMatchForward(this Stream stream, Regex regex, int overlap, long maxLength, char[] buffer, out long offset)
    {
        var match = Match.Empty;
        offset = 0;

        do
        {
            var length = 0;
            if (offset > 0)
            {
                length = overlap - 1;
                // BlockCopy counts bytes, so char counts are doubled with << 1. Subtraction binds
                // tighter, making this (buffer.Length − length) · 2.
                Buffer.BlockCopy(buffer, buffer.Length - length << 1, buffer, 0, length << 1);
                offset -= length;
            }

            int value;
            while (length < buffer.Length && (value = stream.ReadByte()) >= 0)
                buffer[length++] = (char)value;

            if ((match = regex.Match(new string(buffer, 0, length))).Success)
            {
                offset += match.Index;
                break;
            }
            // A short fill means the stream ended, so no later chunk can exist.
            if (length < buffer.Length)
                break;
            offset += buffer.Length;
        } while (offset < maxLength);

        return match;
    }

    private static Match FindMatchBackward(this Stream stream, Regex regex, int overlap, long maxLength, char[] buffer, out long offset)
    {
        Match match = Match.Empty;
        int index;
        offset = 0;
        // Seeks back by up to one buffer length, or to the stream start if closer. available is
        // the number of bytes that seek actually stepped back.
        var available = stream.Position - stream.Seek(-Math.Min(stream.Position, buffer.Length), SeekOrigin.Current);

        do
        {
            var kept = 0;
            int start;
            if (offset > 0)
            {
                kept = overlap - 1;
                var freeLength = buffer.Length - kept;
                var shift = freeLength << 1;
                // The earliest overlap − 1 chars of the previous chunk move to the buffer's tail.
                // The next chunk, which lies just before them in the stream, fills the space in
                // front.
                Buffer.BlockCopy(buffer, 0, buffer, shift, kept << 1);
                offset -= kept;
                // Seeks back past the chunk just read and up to freeLength more bytes. available
                // becomes the count of new bytes between the new position and that earlier chunk.
                available = stream.Position - available -
                    stream.Seek(-Math.Min(stream.Position, available + freeLength), SeekOrigin.Current);
            }

            var end = buffer.Length - kept;
            // Bytes are placed so they end just before the kept tail. start stays above 0 only
            // when fewer bytes than the free space remained before this chunk.
            start = end - (int)available;

            for (index = start; index < end; index++)
            {
                var value = stream.ReadByte();
                buffer[index] = (char)value;
            }

            if ((match = regex.Match(new string(buffer, start, buffer.Length - start))).Success)
            {
                // offset is the distance from the original position back to the match start. With
                // a full 1024-char first chunk and a match at index 1000, offset is 24 and the
                // match lies 24 bytes before the start.
                offset += buffer.Length - (start + match.Index);
                break;
            }

            // A partly filled buffer means the stream's start was reached.
            if (start > 0)
                break;
            offset += buffer.Length;
        } while (offset < maxLength);

        return match;
    }

    internal static ReusableBuffer<byte> GetSharedBuffer()
    {
        return sharedBuffer ?? (sharedBuffer = new ReusableBuffer<byte>(81920));
    }

    /// <summary>
    /// Uses 81920 unless the stream is seekable. Then it uses the remaining byte count, so 100
    /// bytes left give 100, and 1 when the position is at or past the end.
    /// </summary>
    internal static int GetCopyBufferSize(this Stream stream)
    {
        var size = 81920;
        if (stream.CanSeek)
        {
            var length = stream.Length;
            var position = stream.Position;

            if (length <= position)
                size = 1;
            else
            {
                var remaining = length - position;
                if (remaining > 0)
                    size = (int)Math.Min(size, remaining);
            }
        }

        return size;
    }

    /// <summary>
    /// Copies at most count bytes, never reading more than count remains. Returns true only when
    /// the source ended first: count 100 with a 60-byte source copies 60 and returns true.
    /// </summary>
    public static bool CopyLimited(this Stream source, Stream target, int count)
    {
        var pool = GetSharedBuffer();
        var buffer = pool.Rent(Math.Min(count, source.GetCopyBufferSize()));
        int read;

        while ((read = source.Read(buffer, 0, Math.Min(count, buffer.Length))) != 0 && count > 0)
        {
            target.Write(buffer, 0, read);
            count -= read;
        }

        pool.Return(buffer);
        return count > 0 && read == 0;
    }

    public static MemoryStream AsMemoryStream(this Stream stream, bool writable)
    {
        // An existing MemoryStream is reused only when its writability matches. Any other stream
        // is copied from its current position.
        if (!(stream is MemoryStream memoryStream) || memoryStream.CanWrite != writable)
            return stream.ToMemoryStream(writable);

        return memoryStream;
    }

    /// <summary>
    /// Copies from the current position and rewinds to 0. A read-only result wraps a fresh byte
    /// array in a non-writable MemoryStream, also at position 0.
    /// </summary>
    public static MemoryStream ToMemoryStream(this Stream stream, bool writable)
    {
        var memoryStream = new MemoryStream();
        stream.CopyTo(memoryStream);
        memoryStream.Position = 0;

        if (!writable)
            memoryStream = new MemoryStream(memoryStream.ToArray(), writable);

        return memoryStream;
    }

    /// <summary>
    /// The wrapper is chosen by read and write capability. A stream that can neither read, write
    /// nor seek is treated as disposed.
    /// </summary>
    public static Stream AsSeekable(this Stream stream)
    {
        if (stream.CanSeek)
            return stream;

        if (stream.CanRead && !stream.CanWrite)
            return new ReadOnlySeekableStream(stream);

        if (!stream.CanRead && stream.CanWrite)
            return new ReplayableStream(stream);

        if (stream.CanRead && stream.CanWrite)
            return new SeekableBufferStream(stream);

        throw new ObjectDisposedException(nameof(stream));
    }

    public static bool TryGetBufferSegment(this Stream stream, out ArraySegment<byte> segment)
    {
        if (stream is MemoryStream memoryStream)
            return memoryStream.TryGetBuffer(out segment);

        segment = default;
        return false;
    }

    /// <summary>
    /// A null or non-writable argument gets a new MemoryStream, which callers must use in place of
    /// the argument. A seekable non-empty stream is rewound and truncated to zero length.
    /// </summary>
    public static Stream PrepareForWrite(this Stream stream)
    {
        if (stream == null || !stream.CanWrite)
            return new MemoryStream();

        if (stream.CanSeek && stream.Length != 0)
        {
            stream.Position = 0;
            stream.SetLength(0);
        }

        return stream;
    }

    /// <summary>
    /// Meant for a using block: the position moves now and goes back to its prior value when the
    /// returned struct is disposed.
    /// </summary>
    public static PositionRestorer SeekScoped(this Stream stream, long position)
    {
        var previous = stream.Position;
        stream.Position = position;
        return new PositionRestorer(stream, previous);
    }

    internal readonly struct PositionRestorer : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Stream stream;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly long position;

        internal PositionRestorer(Stream stream, long position)
        {
            this.stream = stream;
            this.position = position;
        }

        public void Dispose()
        {
            this.stream.Position = this.position;
        }
    }
}
