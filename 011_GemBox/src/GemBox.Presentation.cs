/*
 * Models a closed ellipse as a cubic Bezier path, persists layer image bytes through a layer
 * document, writes and reads one-byte length-prefixed binary values, reads numbers in either byte
 * order, and computes clamped logarithms. EllipseShape builds its point path once in CreatePath,
 * wraps it in a PathGeometry2, and answers points, bounds and sampling requests from that
 * geometry. ResourceLayer resolves a storage path from a registry keyed by the document's ID, and
 * reads or writes the image bytes there. The stream helpers and BigEndianBinaryReader are
 * independent utilities.
 */
using System;
using System.Collections.Generic;

internal sealed class EllipseShape : IShape, ISegment, IPointSampler, IPartsProvider
{
    /// <summary>
    /// Built once in the constructor from the path and the stroke width at that moment; later calls
    /// to SetStrokeWidth do not rebuild it.
    /// </summary>
    readonly PathGeometry2 geometry;
    readonly PathData path;
    StrokeStyle stroke;

    public EllipseShape(CurvePoint center, Radii size) :
        this(CreatePath((System.Numerics.Vector2)center, size))
    {
    }

    public EllipseShape(CurvePoint point, float radius) :
        this(point, new Radii(radius * 2, radius * 2))
    {
    }

    public EllipseShape(float x, float y, float rx, float ry) :
        this(new CurvePoint(x, y), new Radii(rx, ry))
    {
    }

    public EllipseShape(float x, float y, float radius) :
        this(new CurvePoint(x, y), new Radii(radius * 2, radius * 2))
    {
    }

    /// <summary>
    /// This initializer runs before the private constructor's body, so the geometry is always built
    /// with a width of 1.
    /// </summary>
    float strokeWidth = 1;

    EllipseShape(PathData path)
    {
        this.path = path;
        geometry = new PathGeometry2(path, GetStrokeWidth(), true);
    }

    public bool IsClosed()
    {
        return true;
    }

    public ReadOnlyMemory<CurvePoint> Points
    {
        get
        {
            return geometry.buhb();
        }
    }

    public Bounds GetBounds()
    {
        return geometry.bugy();
    }

    public StrokeStyle GetStroke()
    {
        return stroke;
    }

    public void SetStroke(StrokeStyle value)
    {
        stroke = value;
    }

    public float GetStrokeWidth()
    {
        return strokeWidth;
    }

    public void SetStrokeWidth(float value)
    {
        strokeWidth = value;
    }

    public ClosureKind GetClosure()
    {
        return ClosureKind.Closed;
    }

    /// <summary>
    /// Only the path is transformed, so the returned ellipse starts again with the default stroke
    /// and a width of 1. An identity matrix returns this same instance with no copy.
    /// </summary>
    public IShape Transform(System.Numerics.Matrix3x2 matrix)
    {
        if (!matrix.IsIdentity)
            return new EllipseShape(path.xay(matrix));
        else
            return this;
    }

    /// <summary>
    /// The three sink calls must stay in this order: a value from the path with two flags, then the
    /// path writes its own data into the sink, then a final call on the sink.
    /// </summary>
    public void Render(PathBuilder.IRenderSink renderer)
    {
        renderer.__n754e209d9c181c03726e2182((System.Numerics.Vector2)path.__nf6c16eb66058525aee9ff698(), true, IsClosed());
        path.__n65085dbbd4e44d086c4f431f(renderer);
        renderer.__nfe28ae4bec7ea87745e24ae0();
    }

    public IShape Simplify()
    {
        return this;
    }

    public IEnumerable<ISegment> EnumerateSegments()
    {
        yield return this;
    }

    PointValue2 IPointSampler.__nf8496ea0e5eed3c072450887(float toleranceSquared)
    {
        return geometry.buhc(toleranceSquared);
    }

    IReadOnlyList<PathGeometry2> IPartsProvider.__n160593d168c00c6c28dea866()
    {
        return new PathGeometry2[] { geometry };
    }

    /// <summary>
    /// Both constructors that take a radius pass radius * 2, because size here is treated as the
    /// full width and height and is halved below.
    /// </summary>
    static PathData CreatePath(
        System.Numerics.Vector2 center, Radii size)
    {
        ArgumentCheck.pbw(size.asqd(), 0f,
            StringLookup.ogo(-1326013162));
        ArgumentCheck.pbw(size.asqf(), 0f,
            StringLookup.ogo(-1326013158));

        System.Numerics.Vector2 half = (System.Numerics.Vector2)size;
        half /= 2f;
        System.Numerics.Vector2 min = center - half;
        // 0.5522848 is the usual cubic Bezier constant for approximating a quarter circle; scaling
        // the half-size by it gives each control point's offset from an axis point.
        System.Numerics.Vector2 control = half * 0.5522848f;
        System.Numerics.Vector2 max = center + half;
        System.Numerics.Vector2 mid = center;
        System.Numerics.Vector2 before = mid - control;
        System.Numerics.Vector2 after = mid + control;

        // The array has 13 points: a start point, then three for each of four cubic quarter arcs.
        // The first and last points are the same, (min.X, mid.Y), which closes the outline. For
        // center (0,0) and size (4,2), half is (2,1) and control is about (1.104,0.552), so the
        // points begin (-2,0), (-2,-0.552), (-1.104,-1), (0,-1).
        return new PathData(new CurvePoint[]
        {
            (CurvePoint)new System.Numerics.Vector2(min.X, mid.Y),
            (CurvePoint)new System.Numerics.Vector2(min.X, before.Y),
            (CurvePoint)new System.Numerics.Vector2(before.X, min.Y),
            (CurvePoint)new System.Numerics.Vector2(mid.X, min.Y),
            (CurvePoint)new System.Numerics.Vector2(after.X, min.Y),
            (CurvePoint)new System.Numerics.Vector2(max.X, before.Y),
            (CurvePoint)new System.Numerics.Vector2(max.X, mid.Y),
            (CurvePoint)new System.Numerics.Vector2(max.X, after.Y),
            (CurvePoint)new System.Numerics.Vector2(after.X, max.Y),
            (CurvePoint)new System.Numerics.Vector2(mid.X, max.Y),
            (CurvePoint)new System.Numerics.Vector2(before.X, max.Y),
            (CurvePoint)new System.Numerics.Vector2(min.X, after.Y),
            (CurvePoint)new System.Numerics.Vector2(min.X, mid.Y)
        });
    }
}

internal sealed class ResourceLayer : LayerBase
{
    readonly System.Guid id;

    public ResourceLayer(System.Guid id)
    {
        this.id = id;
    }

    protected override LayerBase CreateCopy()
    {
        return new ResourceLayer(id);
    }

    /// <summary>
    /// After the base load, the document's ID is looked up in the registry. Only if a path is found
    /// are that path's bytes read into a read-only memory stream; otherwise nothing more is loaded.
    /// </summary>
    public override void __nfea83a5aad673bd781a97566(LayerDocument document)
    {
        base.__nfea83a5aad673bd781a97566(document);

        System.Guid presentationID = __nf15fdf78baea0671e506c8a1().aipj().jzq();
        string path;
        if (FormatRegistry.ydi.TryGetValue(presentationID, out path))
        {
            __nfffb49c49dfbc5051dc1ffdf(new System.IO.MemoryStream(__nf15fdf78baea0671e506c8a1().aipj()
                .akrg(path).nbh(), false));
        }
    }

    /// <summary>
    /// The stream is checked first, then the base save runs.
    /// </summary>
    public override void SaveResource(
        System.IO.MemoryStream stream, string fileName)
    {
        ArgumentChecker.biaq(stream, StringLookup.ogo(-1326012272));
        base.SaveResource(stream, fileName);

        // With no document yet, a new one is created and given this layer's id. The registry
        // lookup below then uses that id.
        if (__nf15fdf78baea0671e506c8a1() == null)
        {
            __n0343caaea2eda992da694346(new LayerDocument());
            __nf15fdf78baea0671e506c8a1().aipj()
                .jzr(id);
        }

        // When the registry has no entry for the ID, a fixed default path is used instead.
        string path;
        if (!FormatRegistry.ydi.TryGetValue(__nf15fdf78baea0671e506c8a1().aipj().jzq(),
                out path))
        {
            path = StringLookup.ogo(-1326222094);
        }

        // The existing writer for the path is reused if there is one; otherwise a new one is
        // created.
        ResourceWriter fileController;
        if (!__nf15fdf78baea0671e506c8a1().aipj().akrh(path, out fileController))
        {
            fileController = __nf15fdf78baea0671e506c8a1().aipj().akrf(path);
        }
        // The same byte array is written to storage and wrapped as this layer's current stream, so
        // both hold the same data.
        byte[] imageBytes = StreamHelpers.awwb(stream);
        fileController.nbe(imageBytes);
        __nfffb49c49dfbc5051dc1ffdf(new System.IO.MemoryStream(imageBytes, false));
    }
}

internal abstract class ShapeBase : DrawableElement
{
    internal ShapeBase(IBinaryStream stream, ElementOptions options) : base(stream, options)
    {
    }

    protected void AddElement(ChildSource source)
    {
        vao(source.alix());
    }

    /// <summary>
    /// Sealed, so every subclass appends the same sequence: two values taken from args, then a
    /// fixed string.
    /// </summary>
    protected sealed override void AppendContents(LayoutArgs args)
    {
        vab(args.ajau());
        vab(args.ajav());
        uzu(StringLookup.ogo(-1326008571));
    }
}

/// <summary>
/// Arrays and strings are stored as one length byte followed by their raw bytes, so no value can be
/// longer than 255 bytes.
/// </summary>
internal static class StreamExtensions
{
    static readonly System.Text.Encoding TextEncoding =
        System.Text.Encoding.UTF8;

    public static void
        WriteBool(this System.IO.Stream stream, bool value)
    {
        stream.WriteByte(value ? (byte)1 : (byte)0);
    }

    /// <summary>
    /// Any nonzero byte reads as true, not only the 1 written by WriteBool. A stream with no more
    /// bytes throws instead of returning false.
    /// </summary>
    public static bool ReadBool(this System.IO.Stream stream)
    {
        int nextByte = stream.ReadByte();

        if (nextByte == -1)
            throw new System.IO.EndOfStreamException();
        else if (nextByte == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Null and empty arrays are both written as a single zero byte, so a reader cannot tell them
    /// apart.
    /// </summary>
    public static void WriteByteArray(this System.IO.Stream stream, byte[] value)
    {
        int length = value?.Length ?? 0;
        if (length > byte.MaxValue)
            throw new ArgumentOutOfRangeException(
                StringLookup.ogo(-1326212425));

        // For the UTF-8 string "héllo" this writes 6, then the six encoded bytes.
        stream.WriteByte((byte)length);
        if (length > 0)
            stream.Write(value, 0, length);
    }

    /// <summary>
    /// A zero length gives an empty array and never null.
    /// </summary>
    public static byte[] ReadByteArray(this System.IO.Stream stream)
    {
        int length = stream.ReadByte();
        if (length < 0)
            throw new System.IO.EndOfStreamException();
        if (length == 0)
            return System.Array.Empty<byte>();

        byte[] bytes = new byte[length];
        int offset = 0;
        // Read may return fewer bytes than requested, so the loop keeps reading until the array is
        // full. A return of 0 or less before that means the stream ended early.
        while (offset < bytes.Length)
        {
            int read = stream.Read(bytes, offset, bytes.Length - offset);
            if (read <= 0)
                throw new System.IO.EndOfStreamException();
            offset += read;
        }
        return bytes;
    }

    public static void WriteString(this System.IO.Stream stream, string value)
    {
        stream.WriteByteArray(
            string.IsNullOrEmpty(value) ? null : TextEncoding.GetBytes(value));
    }

    /// <summary>
    /// ReadByteArray never returns null, so a string written as null or empty reads back as an
    /// empty string.
    /// </summary>
    public static string ReadString(this System.IO.Stream stream)
    {
        byte[] bytes = stream.ReadByteArray();
        return bytes != null ? TextEncoding.GetString(bytes) : null;
    }
}

internal sealed class BigEndianBinaryReader : System.IO.BinaryReader
{
    /// <summary>
    /// False unless set by a constructor, in which case every override falls through to the base
    /// little-endian read.
    /// </summary>
    bool isBigEndian;

    public BigEndianBinaryReader(System.IO.Stream inputStream) : base(inputStream)
    {
    }

    public BigEndianBinaryReader(System.IO.Stream inputStream, System.Text.Encoding encoding) : base(
        inputStream,
        encoding)
    {
    }

    public BigEndianBinaryReader(
        System.IO.Stream stream, System.Text.Encoding encoding, bool isBigEndian) : base(stream, encoding)
    {
        this.isBigEndian = isBigEndian;
    }

    /// <summary>
    /// The flag also chooses the text encoding that the base reader uses for chars and strings:
    /// BigEndianUnicode when set, UTF-8 otherwise.
    /// </summary>
    public BigEndianBinaryReader(System.IO.Stream stream, bool isBigEndian)
        : base(
            stream,
            isBigEndian ? System.Text.Encoding.BigEndianUnicode : System.Text.Encoding.UTF8)
    {
        this.isBigEndian = isBigEndian;
    }

    public override double ReadDouble()
    {
        if (isBigEndian)
        {
            // The bytes are reversed before conversion; for example, the big-endian 32-bit bytes
            // 00 00 00 01 become 01 00 00 00 and convert to 1. The other overrides do the same
            // with their own widths. If the stream ends early, ReadBytes returns a shorter array
            // and the conversion throws.
            byte[] bytes = ReadBytes(8);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToDouble(bytes, 0);
        }

        return base.ReadDouble();
    }

    public override short ReadInt16()
    {
        if (isBigEndian)
        {
            byte[] bytes = ReadBytes(2);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToInt16(bytes, 0);
        }

        return base.ReadInt16();
    }

    public override int ReadInt32()
    {
        if (isBigEndian)
        {
            byte[] bytes = ReadBytes(4);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToInt32(bytes, 0);
        }

        return base.ReadInt32();
    }

    public override long ReadInt64()
    {
        if (isBigEndian)
        {
            byte[] bytes = ReadBytes(8);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToInt64(bytes, 0);
        }

        return base.ReadInt64();
    }

    public override float ReadSingle()
    {
        if (isBigEndian)
        {
            byte[] bytes = ReadBytes(4);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToSingle(bytes, 0);
        }

        return base.ReadSingle();
    }

    public override ushort ReadUInt16()
    {
        if (isBigEndian)
        {
            byte[] bytes = ReadBytes(2);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToUInt16(bytes, 0);
        }

        return base.ReadUInt16();
    }

    public override uint ReadUInt32()
    {
        if (isBigEndian)
        {
            byte[] bytes = ReadBytes(4);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToUInt32(bytes, 0);
        }

        return base.ReadUInt32();
    }

    public override ulong ReadUInt64()
    {
        if (isBigEndian)
        {
            byte[] bytes = ReadBytes(8);

            System.Array.Reverse(bytes);
            return System.BitConverter.ToUInt64(bytes, 0);
        }

        return base.ReadUInt64();
    }
}

internal sealed class MathUtil
{
    public MathUtil()
    {
    }

    /// <summary>
    /// Negative inputs are first clamped to 0.
    /// </summary>
    internal static double SafeLog(double num, double b)
    {
        if (num < 0)
            num = 0;

        double result = System.Math.Log(num, b);

        // When the log is infinite or NaN, the clamped input is returned instead. For example, num
        // 0 gives negative infinity and returns 0, and num 1 with base 1 gives NaN and returns 1,
        // while num 100 with base 10 returns 2.
        return double.IsInfinity(result) || double.IsNaN(result) ? num : result;
    }

    /// <summary>
    /// Raises b to logNum, undoing a log taken in base b: Power(2, 10) is 100.
    /// </summary>
    public static double Power(double logNum, double b)
    {
        return System.Math.Pow(b, logNum);
    }
}
